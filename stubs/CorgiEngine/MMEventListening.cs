// Stand-in for MoreMountains.Tools' listening extensions: this.MMEventStartListening<T>() and
// this.MMEventStopListening<T>().
namespace MoreMountains.Tools
{
    public static class MMEventListening
    {
        public static void MMEventStartListening<T>(this MMEventListener<T> caller) where T : struct =>
            MMEventManager.AddListener(caller);

        public static void MMEventStopListening<T>(this MMEventListener<T> caller) where T : struct =>
            MMEventManager.RemoveListener(caller);
    }
}
