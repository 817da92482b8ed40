// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Health: a character's health, starting at
// InitialHealth; Kill takes it to 0, raises OnDeath and destroys the object if DestroyOnDeath.
// CantHealFlick is the game's own: the feedback shown when a heal is refused.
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
        public bool Invulnerable;
        public bool DestroyOnDeath = true;

        public delegate void OnHitDelegate();
        public delegate void OnDeathDelegate();

        /// <summary>Raised on each hit.</summary>
        public OnHitDelegate OnHit;

        /// <summary>Raised when the health reaches 0.</summary>
        public OnDeathDelegate OnDeath;

        protected virtual void Awake() => CurrentHealth = InitialHealth;

        public virtual void Kill()
        {
            CurrentHealth = 0;
            OnDeath?.Invoke();
            if (DestroyOnDeath) Destroy(gameObject);
        }

        public void CantHealFlick() => CantHealFeedbacks?.PlayFeedbacks();
    }
}
