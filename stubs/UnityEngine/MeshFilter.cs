// Stand-in for UnityEngine.MeshFilter: holds the mesh that its object's renderer draws.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [field: SerializeField] public Mesh mesh { get; set; }
    }
}
