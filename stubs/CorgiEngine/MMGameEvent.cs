// Stand-in for MoreMountains.Tools.MMGameEvent: a named game event.
namespace MoreMountains.Tools
{
    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName) { EventName = newName; }
    }
}
