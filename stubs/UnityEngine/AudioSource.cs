// Stand-in for UnityEngine.AudioSource, a plain holder: it keeps its clip, volume, pitch, loop,
// playback position and whether it plays; no sound is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }

        [field: SerializeField] public float volume { get; set; } = 1f;

        [field: SerializeField] public float pitch { get; set; } = 1f;

        [field: SerializeField] public bool loop { get; set; }

        /// <summary>The playback position in seconds (kept; no clip advances here).</summary>
        public float time { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
