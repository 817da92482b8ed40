// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Respawnable: an object that a checkpoint
// tells when the player respawns there.
namespace MoreMountains.CorgiEngine
{
    public interface Respawnable
    {
        void OnPlayerRespawn(CheckPoint checkpoint, Character player);
    }
}
