// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.DamageOnTouch: while enabled, it hurts the
// Health of what touches its trigger on the target layers, by DamageCaused, with the invincibility
// that follows the hit.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class DamageOnTouch : MonoBehaviour
    {
        public LayerMask TargetLayerMask;
        public int DamageCaused = 10;
        public float InvincibilityDuration = 0.5f;

        protected virtual void OnTriggerEnter2D(Collider2D collider) => Colliding(collider);

        protected virtual void OnTriggerStay2D(Collider2D collider) => Colliding(collider);

        protected virtual void Colliding(Collider2D collider)
        {
            if (!isActiveAndEnabled || (TargetLayerMask & (1 << collider.gameObject.layer)) == 0) return;
            Health health = collider.GetComponent<Health>();
            if (health != null) health.Damage(DamageCaused, gameObject, InvincibilityDuration, InvincibilityDuration);
        }
    }
}
