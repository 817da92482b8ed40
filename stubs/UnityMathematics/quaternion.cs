// Stand-in for Unity.Mathematics.quaternion: the math package's rotation, convertible to Unity's.
namespace Unity.Mathematics
{
    public struct quaternion
    {
        public float x, y, z, w;

        public quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static readonly quaternion identity = new quaternion(0, 0, 0, 1);

        public static implicit operator UnityEngine.Quaternion(quaternion q) => new UnityEngine.Quaternion(q.x, q.y, q.z, q.w);
    }
}
