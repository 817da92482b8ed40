// Stand-in for UnityEngine.Color: an RGBA colour of floats.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        /// <summary>Hue, saturation and value, each 0 to 1.</summary>
        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;
            V = max;
            S = max > 0f ? delta / max : 0f;
            if (delta <= 0f) H = 0f;
            else if (max == rgbColor.r) H = ((rgbColor.g - rgbColor.b) / delta % 6f + 6f) % 6f / 6f;
            else if (max == rgbColor.g) H = ((rgbColor.b - rgbColor.r) / delta + 2f) / 6f;
            else H = ((rgbColor.r - rgbColor.g) / delta + 4f) / 6f;
        }

        /// <summary>The colour of a hue (wrapping past 1), saturation and value.</summary>
        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H % 1f + 1f) % 1f * 6f;
            float c = V * S, x = c * (1f - Math.Abs(h % 2f - 1f)), m = V - c;
            (float r, float g, float b) = h < 1 ? (c, x, 0f) : h < 2 ? (x, c, 0f) : h < 3 ? (0f, c, x) : h < 4 ? (0f, x, c) : h < 5 ? (x, 0f, c) : (c, 0f, x);
            return new Color(r + m, g + m, b + m);
        }

        public static Color black => new Color(0, 0, 0);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// Compares each channel for exact equality, unlike Unity, whose == counts colours within a
        /// tiny distance of each other as equal.
        /// </summary>
        public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        public static bool operator !=(Color a, Color b) => !(a == b);

        public override bool Equals(object other) => other is Color color && this == color;

        public override int GetHashCode() => (r, g, b, a).GetHashCode();

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
}
