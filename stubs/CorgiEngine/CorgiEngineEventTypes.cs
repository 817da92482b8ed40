// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiEngineEventTypes: the kinds of game
// event; Map and UnMap are the game's own.
namespace MoreMountains.CorgiEngine
{
    public enum CorgiEngineEventTypes
    {
        Pause,
        UnPause,
        Respawn,
        Map,
        UnMap
    }
}
