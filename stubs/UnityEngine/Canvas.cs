// Stand-in for UnityEngine.Canvas: the UI's layout is not rebuilt here, so it is always current.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
