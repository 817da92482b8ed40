// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterFly: the flying ability; the
// detectors of flying enemies set its speed.
namespace MoreMountains.CorgiEngine
{
    public class CharacterFly : CharacterAbility
    {
        public float FlySpeed { get; set; }
    }
}
