// Stand-in for UnityEngine.WaitForSecondsRealtime: waits that many seconds of unscaled time.
namespace UnityEngine
{
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }

        public override bool keepWaiting => Time.unscaledTime < until - 1e-5f;
    }
}
