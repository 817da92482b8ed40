// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiController, plain: each fixed step it
// adds gravity to its speed (while gravity is active) and moves its object by that speed, stopped by
// the platforms in the way (no slopes); then it notes the sides where a platform touches its box
// collider, the platform it stands on, and whether it just landed. Its speed is set by the
// character's abilities, and forces add to it.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CorgiController : MonoBehaviour
    {
        /// <summary>The gap kept between the box and a platform; contacts are found within it.</summary>
        private const float Skin = 0.02f;

        /// <summary>The layers that the character stands on.</summary>
        public LayerMask PlatformMask = LayerMask.GetMask("Platforms");

        public CorgiControllerParameters DefaultParameters = new CorgiControllerParameters();

        public CorgiControllerParameters Parameters => DefaultParameters;

        public CorgiControllerState State { get; } = new CorgiControllerState();

        public Vector2 Speed { get; protected set; }

        /// <summary>The platform under its feet; null while airborne.</summary>
        public GameObject StandingOn { get; protected set; }

        /// <summary>The speed that the forces on it give it.</summary>
        public Vector2 ForcesApplied => Speed;

        /// <summary>Whether gravity pulls the character.</summary>
        public bool GravityIsActive { get; private set; } = true;

        public BoxCollider2D BoxCollider => GetComponent<BoxCollider2D>();

        public virtual void GravityActive(bool state) => GravityIsActive = state;

        public virtual void SetForce(Vector2 force) => Speed = force;

        public virtual void SetHorizontalForce(float x) => Speed = new Vector2(x, Speed.y);

        public virtual void SetVerticalForce(float y) => Speed = new Vector2(Speed.x, y);

        public virtual void AddForce(Vector2 force) => Speed += force;

        public virtual void AddHorizontalForce(float x) => Speed += new Vector2(x, 0f);

        public virtual void AddVerticalForce(float y) => Speed += new Vector2(0f, y);

        public virtual float Width() => BoxCollider.size.x * Mathf.Abs(transform.localScale.x);

        public virtual float Height() => BoxCollider.size.y * Mathf.Abs(transform.localScale.y);

        protected virtual void FixedUpdate()
        {
            Vector2 speed = Speed;
            if (GravityIsActive) speed.y += Parameters.Gravity * Time.deltaTime;
            speed.x = Move(Vector2.right, speed.x);
            speed.y = Move(Vector2.up, speed.y);
            Speed = speed;

            bool wasGrounded = State.IsGrounded;
            State.IsCollidingLeft = Touches(Vector2.left);
            State.IsCollidingRight = Touches(Vector2.right);
            RaycastHit2D below = Cast(Vector2.down, Skin * 2f);
            State.IsCollidingBelow = below;
            StandingOn = below ? below.collider.gameObject : null;
            State.IsCollidingAbove = Touches(Vector2.up);
            State.IsGrounded = State.IsCollidingBelow;
            State.JustGotGrounded = State.IsGrounded && !wasGrounded;
        }

        /// <summary>Moves along the axis as far as the platforms allow; the speed left on it (0 when
        /// stopped).</summary>
        private float Move(Vector2 axis, float speed)
        {
            float distance = speed * Time.deltaTime;
            if (distance == 0f) return speed;
            Vector2 direction = axis * Mathf.Sign(distance);
            RaycastHit2D hit = Cast(direction, Mathf.Abs(distance) + Skin);
            if (hit) distance = Mathf.Sign(distance) * Mathf.Max(0f, hit.distance - Skin);
            transform.position += (Vector3)(axis * distance);
            return hit ? 0f : speed;
        }

        private bool Touches(Vector2 direction) => Cast(direction, Skin * 2f);

        /// <summary>Sweeps the box, less the skin, from its centre.</summary>
        private RaycastHit2D Cast(Vector2 direction, float distance)
        {
            Bounds bounds = BoxCollider.bounds;
            Vector2 size = (Vector2)bounds.size - new Vector2(Skin * 2f, Skin * 2f);
            return Physics2D.BoxCast(bounds.center, size, 0f, direction, distance, PlatformMask);
        }
    }
}
