// Stand-in for UnityEngine.Timeline.ClipCaps: what a clip can do in the editor; the scripts name only
// None.
using System;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0
    }
}
