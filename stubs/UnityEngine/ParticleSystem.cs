// Stand-in for UnityEngine.ParticleSystem, a plain holder: its modules keep what the scripts set and
// it keeps whether it plays; no particles are drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float simulationSpeed = 1f;
        [SerializeField] private MinMaxCurve trailLifetime = new MinMaxCurve(1f);
        [SerializeField] private MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        [SerializeField] private MinMaxCurve rateOverDistance = new MinMaxCurve(0f);
        [SerializeField] private Burst[] bursts = new Burst[0];

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public TrailModule trails => new TrailModule(this);

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>The main settings; a view onto its particle system, as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float simulationSpeed
            {
                get => system.simulationSpeed;
                set => system.simulationSpeed = value;
            }
        }

        /// <summary>The trail settings; a view onto its particle system, as in Unity.</summary>
        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve lifetime
            {
                get => system.trailLifetime;
                set => system.trailLifetime = value;
            }
        }

        /// <summary>The emission settings (rates and bursts); a view onto its particle system, as in
        /// Unity.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value;
            }

            public MinMaxCurve rateOverDistance
            {
                get => system.rateOverDistance;
                set => system.rateOverDistance = value;
            }

            public int burstCount => system.bursts.Length;

            public Burst GetBurst(int index) => system.bursts[index];

            public void SetBurst(int index, Burst burst) => system.bursts[index] = burst;
        }

        /// <summary>A burst of particles: how many.</summary>
        [System.Serializable]
        public struct Burst
        {
            public MinMaxCurve count;
        }

        /// <summary>A value given as a constant, with the multiplier of its curve (the curve modes are
        /// not kept).</summary>
        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constantMax;
            public float curveMultiplier;

            public float constant
            {
                get => constantMax;
                set => constantMax = value;
            }

            public MinMaxCurve(float constant) { constantMax = constant; }
        }
    }
}
