// Stand-in for MoreMountains.Tools.MMEventListener: what receives the events of one type.
namespace MoreMountains.Tools
{
    public interface MMEventListener<T>
    {
        void OnMMEvent(T eventType);
    }
}
