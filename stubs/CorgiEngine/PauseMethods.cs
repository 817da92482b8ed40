// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.PauseMethods: a pause with or without the
// pause menu.
namespace MoreMountains.CorgiEngine
{
    public enum PauseMethods
    {
        PauseMenu,
        NoPauseMenu
    }
}
