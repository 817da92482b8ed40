// Stand-in for UnityEngine.Mesh, a plain holder of its vertices and triangles; nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];

        /// <summary>A copy of the vertices, as in Unity.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        /// <summary>The vertex indices, three a triangle.</summary>
        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set => m_Triangles = (int[])value.Clone();
        }

        public int vertexCount => m_Vertices.Length;
    }
}
