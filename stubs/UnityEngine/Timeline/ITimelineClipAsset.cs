// Stand-in for UnityEngine.Timeline.ITimelineClipAsset: a clip asset that tells the editor what its
// clips can do (blend, loop, change speed).
namespace UnityEngine.Timeline
{
    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
