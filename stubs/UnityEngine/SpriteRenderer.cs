// Stand-in for UnityEngine.SpriteRenderer: a renderer of a sprite, its pivot at the centre.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }

        [field: SerializeField] public Color color { get; set; } = new Color(1, 1, 1);

        [field: SerializeField] public bool flipY { get; set; }

        /// <summary>The size that a tiled or sliced sprite is drawn at.</summary>
        [field: SerializeField] public Vector2 size { get; set; }

        /// <summary>The sprite's size in units, scaled, centred on the object.</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 scale = transform.lossyScale;
                Vector2 size = sprite.rect.size / sprite.pixelsPerUnit;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)));
            }
        }
    }
}
