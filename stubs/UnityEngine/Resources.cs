// Stand-in for UnityEngine.Resources: assets are not loaded from disk here, so there are none to
// unload.
namespace UnityEngine
{
    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }
}
