// Stand-in for UnityEngine.Playables.PlayableBehaviour: the script of a playable, told when its graph
// starts and, for a track's mixer, each frame that the graph evaluates.
using System;

namespace UnityEngine.Playables
{
    [Serializable]
    public abstract class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

        /// <summary>A copy of a template, as ScriptPlayable.Create makes.</summary>
        internal PlayableBehaviour Clone() => (PlayableBehaviour)MemberwiseClone();
    }
}
