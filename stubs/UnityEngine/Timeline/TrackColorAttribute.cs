// Stand-in for UnityEngine.Timeline.TrackColorAttribute: a track's colour in the timeline editor; no
// effect at run time.
using System;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }
}
