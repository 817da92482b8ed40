/*
 * Computes a box's four corners in world space by mapping half-size offsets through a matrix built
 * from the box center and a transform's local rotation and scale, and writes them into the
 * caller's array.
 */
using UnityEngine;

public static class ColliderExtensions
{
    public static void GetBoxCollider2DCorners(this BoxCollider2D box, Vector2[] corners)
    {
        Vector2 extents = box.size * 0.5f;
        Matrix4x4 localToWorld = Matrix4x4.TRS(box.bounds.center, box.transform.localRotation, box.transform.localScale);
        // Order is top-left, bottom-left, bottom-right, top-right in the box's own frame, so the
        // array needs at least four slots.
        corners[0] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, +extents.y, 0));
        corners[1] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, -extents.y, 0));
        corners[2] = localToWorld.MultiplyPoint3x4(new Vector3(+extents.x, -extents.y, 0));
        corners[3] = localToWorld.MultiplyPoint3x4(new Vector3(+extents.x, +extents.y, 0));
    }

    public static void GetCorners(this Bounds bounds, Transform boundsTransform, Vector2[] corners)
    {
        // Only the x and y extents are used.
        Vector3 extents = bounds.size * 0.5f;
        Matrix4x4 localToWorld = Matrix4x4.TRS(bounds.center, boundsTransform.localRotation, boundsTransform.localScale);
        corners[0] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, +extents.y, 0));
        corners[1] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, -extents.y, 0));
        corners[2] = localToWorld.MultiplyPoint3x4(new Vector3(+extents.x, -extents.y, 0));
        corners[3] = localToWorld.MultiplyPoint3x4(new Vector3(+extents.x, +extents.y, 0));
    }
}
