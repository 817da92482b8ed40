// Stand-in for MoreMountains.Tools' vector extensions.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMVectorExtensions
    {
        /// <summary>The vector turned by that many degrees, counter-clockwise.</summary>
        public static Vector2 Rotate(this Vector2 vector, float degrees) => Quaternion.AngleAxis(degrees, Vector3.forward) * vector;
    }
}
