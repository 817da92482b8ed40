// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiController, plain: each fixed step it
// finds whether a platform is right under its box collider. It doesn't move the character.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CorgiController : MonoBehaviour
    {
        /// <summary>The layers that the character stands on.</summary>
        public LayerMask PlatformMask = LayerMask.GetMask("Platforms");

        public CorgiControllerState State { get; } = new CorgiControllerState();

        public Vector2 Speed { get; protected set; }

        /// <summary>Whether gravity pulls the character.</summary>
        public bool GravityIsActive { get; private set; } = true;

        public virtual void GravityActive(bool state) => GravityIsActive = state;

        protected virtual void FixedUpdate()
        {
            Bounds bounds = GetComponent<BoxCollider2D>().bounds;
            var feet = new Vector2(bounds.center.x, bounds.min.y - 0.01f);
            State.IsGrounded = Physics2D.Raycast(feet, Vector2.down, 0.05f, PlatformMask);
        }
    }
}
