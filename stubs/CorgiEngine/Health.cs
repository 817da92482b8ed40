// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Health: a character's health, starting at
// InitialHealth. CantHealFlick is the game's own: the feedback shown when a heal is refused.
using MoreMountains.Feedbacks;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Health : MonoBehaviour
    {
        public int CurrentHealth;
        public int InitialHealth = 10;
        public int MaximumHealth = 10;
        public MMFeedbacks CantHealFeedbacks;

        public delegate void OnHitDelegate();

        /// <summary>Raised on each hit.</summary>
        public OnHitDelegate OnHit;

        protected virtual void Awake() => CurrentHealth = InitialHealth;

        public void CantHealFlick() => CantHealFeedbacks?.PlayFeedbacks();
    }
}
