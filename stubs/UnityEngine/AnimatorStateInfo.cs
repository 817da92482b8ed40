// Stand-in for UnityEngine.AnimatorStateInfo: what a layer of an animator is playing.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        /// <summary>The length of the state's clip, in seconds (0: no clip runs here).</summary>
        public float length { get; }
    }
}
