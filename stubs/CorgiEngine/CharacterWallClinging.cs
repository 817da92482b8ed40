// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterWallClinging: the wall clinging
// ability.
namespace MoreMountains.CorgiEngine
{
    public class CharacterWallClinging : CharacterAbility
    {
    }
}
