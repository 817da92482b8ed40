// Stand-in for Rewired's Rewired.ReInput: the entry to the players' input.
namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
    }
}
