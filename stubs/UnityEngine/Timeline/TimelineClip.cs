// Stand-in for UnityEngine.Timeline.TimelineClip: a clip on a track, its asset and where it starts.
namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        internal TimelineClip(Object asset) => this.asset = asset;

        /// <summary>The clip's playable asset.</summary>
        public Object asset { get; }

        /// <summary>Where the clip starts on the timeline, in seconds.</summary>
        public double start { get; set; }

        public string displayName { get; set; }
    }
}
