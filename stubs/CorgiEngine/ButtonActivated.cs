// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.ButtonActivated: a trigger zone that the
// Player activates by pressing the interact button while inside it. TriggerButtonAction activates
// the zone (ActivationFeedback plays, OnActivation runs the scene's wiring); PromptError shows the
// zone's refusal (DeniedFeedback plays).
using MoreMountains.Feedbacks;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class ButtonActivated : MonoBehaviour
    {
        /// <summary>The Rewired action of the interact button.</summary>
        public const int InteractAction = 8;

        public MMFeedbacks ActivationFeedback;
        public MMFeedbacks DeniedFeedback;
        public UnityEvent OnActivation = new UnityEvent();

        /// <summary>The Player in the zone, null when none.</summary>
        protected GameObject _player;

        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.CompareTag("Player")) _player = collider.gameObject;
        }

        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.gameObject == _player) _player = null;
        }

        protected virtual void Update()
        {
            if (_player != null && ReInput.players.GetPlayer(0).GetButtonDown(InteractAction)) TriggerButtonAction();
        }

        public virtual void TriggerButtonAction() => ActivateZone();

        protected virtual void ActivateZone()
        {
            ActivationFeedback?.PlayFeedbacks();
            OnActivation.Invoke();
        }

        public virtual void PromptError() => DeniedFeedback?.PlayFeedbacks();
    }
}
