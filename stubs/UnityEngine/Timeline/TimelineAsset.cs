// Stand-in for UnityEngine.Timeline.TimelineAsset: a timeline's tracks. Its playable is the root of
// the graph, whose time is the timeline's, fed by each track's mixer.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public T CreateTrack<T>(string trackName) where T : TrackAsset
        {
            var track = Activator.CreateInstance<T>();
            track.name = trackName;
            tracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable root = Playable.Create(graph, tracks.Count);
            for (int i = 0; i < tracks.Count; i++) graph.Connect(tracks[i].CreatePlayable(graph, owner), root, i);
            return root;
        }
    }
}
