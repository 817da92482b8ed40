// Stand-in for UnityEngine.Timeline.TrackAsset: a track of a timeline and its clips. Its playable is
// its mixer (CreateTrackMixer, made first), each input fed by a clip asset's playable.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        /// <summary>A new clip on the track, holding a new asset of type T.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip(Activator.CreateInstance<T>());
            clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable mixer = CreateTrackMixer(graph, owner, clips.Count);
            for (int i = 0; i < clips.Count; i++)
                graph.Connect(((PlayableAsset)clips[i].asset).CreatePlayable(graph, owner), mixer, i);
            return mixer;
        }
    }
}
