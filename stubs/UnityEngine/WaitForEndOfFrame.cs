// Stand-in for UnityEngine.WaitForEndOfFrame: waits until the frame is drawn, before its end.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
