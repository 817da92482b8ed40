// Stand-in for UnityEngine.Cursor: the mouse cursor's state; there is no pointer to draw.
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }
}
