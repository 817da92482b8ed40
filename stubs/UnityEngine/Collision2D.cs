// Stand-in for UnityEngine.Collision2D: what a collision message tells of the other side.
namespace UnityEngine
{
    public sealed class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }

        /// <summary>This object's collider.</summary>
        public Collider2D otherCollider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }
}
