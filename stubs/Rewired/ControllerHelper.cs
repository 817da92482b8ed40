// Stand-in for Rewired's ReInput.controllers: the controller the player used last. The host sets it.
namespace Rewired
{
    public sealed class ControllerHelper
    {
        private Controller lastActive = new Controller(ControllerType.Keyboard, "Keyboard");

        public ControllerType GetLastActiveControllerType() => lastActive.type;

        public Controller GetLastActiveController() => lastActive;

        /// <summary>The controller used last: its kind and its device's name. // host side</summary>
        public void SetLastActiveController(ControllerType type, string name) => lastActive = new Controller(type, name);
    }
}
