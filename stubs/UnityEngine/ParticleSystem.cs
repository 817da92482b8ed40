// Stand-in for UnityEngine.ParticleSystem, a plain holder: its modules keep what the scripts set and
// it keeps whether it plays; no particles are drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float simulationSpeed = 1f;
        [SerializeField] private MinMaxCurve trailLifetime = new MinMaxCurve(1f);

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public TrailModule trails => new TrailModule(this);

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

        /// <summary>A value given as a constant (the curve modes are not kept).</summary>
        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constantMax;

            public MinMaxCurve(float constant) { constantMax = constant; }
        }
    }
}
