// Stand-in for MoreMountains.Tools.MMDebug: a raycast that the editor would also draw; here it only
// casts.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMDebug
    {
        public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false) =>
            Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
    }
}
