// Stand-in for UnityEngine.AnimatorStateInfo: what a layer of an animator is playing.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int nameHash;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            this.nameHash = nameHash;
            this.normalizedTime = normalizedTime;
        }

        /// <summary>The length of the state's clip, in seconds (0: no clip runs here).</summary>
        public float length { get; }

        /// <summary>How far the state's clip has played: 1 for each time through.</summary>
        public float normalizedTime { get; }

        public bool IsName(string name) => nameHash != 0 && nameHash == Animator.StringToHash(name);
    }
}
