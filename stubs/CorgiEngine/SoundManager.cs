// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.SoundManager: the game's volumes (the
// ambient and dialog volumes are the game's own); no sound is played.
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class SoundManager : PersistentSingleton<SoundManager>
    {
        public float MusicVolume = 0.3f;
        public float SfxVolume = 1f;
        public float AmbientVolume = 1f;
        public float DialogVolume = 1f;
    }
}
