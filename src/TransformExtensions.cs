using UnityEngine;

/// <summary>
/// The game's Transform helpers.
/// </summary>
public static class TransformExtensions
{
    /// <summary>World bounds in the transform's own space: the centre brought in, the size divided
    /// by the world scale (rotation ignored).</summary>
    public static Bounds InverseTransformBounds(this Transform transform, Bounds worldBounds)
    {
        Vector3 scale = transform.lossyScale, size = worldBounds.size;
        return new Bounds(transform.worldToLocalMatrix.MultiplyPoint3x4(worldBounds.center),
            new Vector3(Mathf.Abs(size.x / scale.x), Mathf.Abs(size.y / scale.y), Mathf.Abs(size.z / scale.z)));
    }
}
