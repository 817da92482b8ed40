// Stand-in for UnityEngine.AudioClip: a sound asset; no sound is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>The clip's length in seconds (the asset's).</summary>
        public float length { get; set; }
    }
}
