// Stand-in for Rewired's Rewired.ReInput: the entry to the players' input and the controllers.
namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();
    }
}
