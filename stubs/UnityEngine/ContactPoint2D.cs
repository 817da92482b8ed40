// Stand-in for UnityEngine.ContactPoint2D: a contact of two colliders; the normal points out of the
// other collider.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }
}
