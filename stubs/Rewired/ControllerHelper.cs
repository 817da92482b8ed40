// Stand-in for Rewired's ReInput.controllers: which kind of controller the player used last. The
// host sets it.
namespace Rewired
{
    public sealed class ControllerHelper
    {
        private ControllerType lastActive = ControllerType.Keyboard;

        public ControllerType GetLastActiveControllerType() => lastActive;

        /// <summary>The kind of controller used last. // host side</summary>
        public void SetLastActiveControllerType(ControllerType type) => lastActive = type;
    }
}
