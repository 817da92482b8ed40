// Stand-in for UnityEngine.BoxCollider2D: a box of the given size.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 ShapeSize => size;
    }
}
