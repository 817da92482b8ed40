// Stand-in for UnityEngine.Playables.FrameData: what a frame of a graph's evaluation tells its
// playables; the scripts read none of it.
namespace UnityEngine.Playables
{
    public struct FrameData
    {
    }
}
