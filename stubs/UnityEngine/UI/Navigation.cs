// Stand-in for UnityEngine.UI.Navigation: how the selection moves from a UI element.
namespace UnityEngine.UI
{
    [System.Serializable]
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Automatic = 3
        }

        public Mode mode { get; set; }
    }
}
