// Stand-in for UnityEngine.MeshRenderer: a renderer of a mesh.
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }
}
