// Stand-in for UnityEngine.Sprite: a rectangle of a texture, in pixels.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>Its mesh's vertices in units, around its centre: the rectangle's four corners.</summary>
        public Vector2[] vertices
        {
            get
            {
                Vector2 half = rect.size / pixelsPerUnit / 2f;
                return new[] { -half, new Vector2(-half.x, half.y), half, new Vector2(half.x, -half.y) };
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }
}
