// Stand-in for UnityEngine.Time: the clock that Engine.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeNow;
        internal static double fixedTimeNow;
        internal static float frameDeltaTime;
        internal static bool inFixedStep;

        /// <summary>Scaled seconds since the start; inside FixedUpdate, the time of the fixed step.</summary>
        public static float time => (float)(inFixedStep ? fixedTimeNow : timeNow);

        /// <summary>Scaled seconds of this frame; inside FixedUpdate, fixedDeltaTime.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeNow = fixedTimeNow = 0;
            frameDeltaTime = unscaledTime = unscaledDeltaTime = 0;
            inFixedStep = false;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
