// Stand-in for UnityEngine.CircleCollider2D: a circle of the given radius, tested by its bounds.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override Vector2 ShapeSize => new Vector2(radius * 2f, radius * 2f);
    }
}
