// Stand-in for UnityEngine.Collider2D: a 2D shape that Physics2D tests by its bounds.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }

        [field: SerializeField] public Vector2 offset { get; set; }

        /// <summary>The size before scaling; a box has its size, other shapes none.</summary>
        internal virtual Vector2 ShapeSize => Vector2.zero;

        /// <summary>World bounds: the offset and size scaled by the object's scale (no rotation).</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y);
                Vector2 size = ShapeSize;
                return new Bounds(center, new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)));
            }
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>Sweeps this collider's shape along direction; the hits, nearest first, in results.</summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) =>
            Physics2D.Cast(this, direction, contactFilter, results, distance);
    }
}
