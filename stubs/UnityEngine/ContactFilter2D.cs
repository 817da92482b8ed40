// Stand-in for UnityEngine.ContactFilter2D: which colliders a query takes; the layer mask counts
// only while useLayerMask is set.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }
}
