// Stand-in for UnityEngine.WaitForFixedUpdate: waits until the next fixed step's physics is done.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
