// Stand-in for UnityEngine.Timeline.TrackClipTypeAttribute: the clip assets a track takes in the
// timeline editor; no effect at run time.
using System;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }
}
