// Stand-in for UnityEngine.Bounds: an axis-aligned box given by its centre and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>True when the boxes overlap in x and y, touching edges included.</summary>
        public bool Intersects(Bounds other) =>
            min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y &&
            min.z <= other.max.z && max.z >= other.min.z;
    }
}
