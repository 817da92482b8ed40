// Stand-in for UnityEngine.Screen: the window's size in pixels, 1920 by 1080 unless the host sets it.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920; // host side: the setter

        public static int height { get; set; } = 1080; // host side: the setter
    }
}
