// Stand-in for UnityEngine.U2D.SpriteShapeRenderer: a renderer of a sprite shape.
namespace UnityEngine.U2D
{
    public sealed class SpriteShapeRenderer : Renderer
    {
    }
}
