// Stand-in for UnityEngine.Mathf: float math helpers.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);

        /// <summary>Rounds half to even, as Unity does.</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Min(int a, int b) => a < b ? a : b;

        public static int Min(params int[] values) => values.Length == 0 ? 0 : values.Min();

        public static float Max(float a, float b) => a > b ? a : b;

        public static int Max(int a, int b) => a > b ? a : b;

        public static float Abs(float f) => Math.Abs(f);

        public static float Sqrt(float f) => (float)Math.Sqrt(f);

        /// <summary>1 for zero and above, -1 below.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        /// <summary>From a to b by t, t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        /// <summary>Where value lies from a to b, 0 to 1 (clamped); 0 when a equals b.</summary>
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp((value - a) / (b - a), 0f, 1f) : 0f;

        /// <summary>From the angle current toward target, the short way round, by at most maxDelta degrees.</summary>
        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float delta = (target - current) % 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return Math.Abs(delta) <= maxDelta ? current + delta : current + Math.Sign(delta) * maxDelta;
        }

        /// <summary>From the angle current toward target, the short way round, as a critically damped
        /// spring that gets there in about smoothTime seconds; currentVelocity is carried between
        /// frames.</summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float delta = (target - current) % 360f;
            target = current + (delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta);
            float omega = 2f / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target, step = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * step) * decay;
            float output = target + (change + step) * decay;
            if (target - current > 0f != output > target) return output;
            currentVelocity = 0f;
            return target;
        }

        /// <summary>Equal within a small tolerance relative to their size.</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
    }
}
