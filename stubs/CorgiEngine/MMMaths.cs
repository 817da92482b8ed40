// Stand-in for MoreMountains.Tools.MMMaths: math helpers.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        /// <summary>The angle from a to b, 0 to 360, measured clockwise.</summary>
        public static float AngleBetween(Vector2 vectorA, Vector2 vectorB)
        {
            float angle = Vector2.Angle(vectorA, vectorB);
            return vectorA.x * vectorB.y - vectorA.y * vectorB.x > 0 ? 360f - angle : angle;
        }

        /// <summary>Maps x from the range A..B onto C..D.</summary>
        public static float Remap(float x, float A, float B, float C, float D) => C + (x - A) / (B - A) * (D - C);
    }
}
