// Stand-in for UnityEngine.GL, the low-level drawing calls; nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
