// Stand-in for UnityEngine.AudioClip: a sound asset; no sound is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
