// Stand-in for Rewired's Rewired.ControllerType: the kinds of controller.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }
}
