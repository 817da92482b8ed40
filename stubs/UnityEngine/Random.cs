// Stand-in for UnityEngine.Random: the shared random generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>Min included, max excluded (max when max is not above min).</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? Generator.Next(minInclusive, maxExclusive) : minInclusive;

        /// <summary>0 to 1, both included.</summary>
        public static float value => (float)Generator.NextDouble();

        /// <summary>Both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)Generator.NextDouble() * (maxInclusive - minInclusive);

        /// <summary>A colour of a hue, saturation and value each picked within its range.</summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) =>
            Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax));
    }
}
