// Stand-in for UnityEngine.Mathf: float math helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Sin(float f) => (float)Math.Sin(f);

        /// <summary>Rounds half to even, as Unity does.</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }
}
