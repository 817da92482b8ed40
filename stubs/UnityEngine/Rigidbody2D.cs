// Stand-in for UnityEngine.Rigidbody2D: a body that Physics2D moves each fixed step by its velocity,
// after gravity and the forces added since the last step if it is dynamic (no bounce, no push-out),
// and turns by its angular velocity, which the torques added change.
// A body that is not simulated doesn't move, and its colliders take no part in contacts or casts.
// GetContacts gives the colliders that its own overlap or touch, each with the normal of the side
// where it meets them.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        private Vector2 pendingForce;
        private Vector2 pendingImpulse;
        private float pendingTorque;

        [field: SerializeField] public float mass { get; set; } = 1f;

        [field: SerializeField] public float gravityScale { get; set; } = 1f;

        [field: SerializeField] public RigidbodyType2D bodyType { get; set; }

        [field: SerializeField] public bool simulated { get; set; } = true;

        public Vector2 velocity { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>The angle about z, in degrees.</summary>
        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        /// <summary>Kept; contacts don't turn a body here.</summary>
        [field: SerializeField] public bool freezeRotation { get; set; }

        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) pendingImpulse += force;
            else pendingForce += force;
        }

        /// <summary>Turns the body about z; its inertia is taken as its mass.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            pendingTorque += mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime;

        /// <summary>A force given in the body's own axes.</summary>
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) =>
            AddForce(transform.rotation * relativeForce, mode);

        /// <summary>Fills contacts with the enabled colliders, on the filter's layers, that the body's
        /// own enabled colliders overlap or touch; the count.</summary>
        public int GetContacts(ContactFilter2D contactFilter, ContactPoint2D[] contacts) =>
            Physics2D.Contacts(this, contactFilter, contacts);

        internal void Simulate(float deltaTime)
        {
            if (!simulated) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (pendingForce * deltaTime + pendingImpulse) / mass + Physics2D.gravity * (gravityScale * deltaTime);
                angularVelocity += pendingTorque / mass * Mathf.Rad2Deg;
            }
            pendingForce = pendingImpulse = Vector2.zero;
            pendingTorque = 0f;
            transform.position += (Vector3)(velocity * deltaTime);
            if (angularVelocity != 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity * deltaTime, Vector3.forward) * transform.rotation;
        }
    }
}
