// Stand-in for UnityEngine.RigidbodyType2D: a dynamic body feels gravity and forces, a kinematic one
// moves only as set.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }
}
