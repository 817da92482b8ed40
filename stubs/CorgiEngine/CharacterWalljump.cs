// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterWalljump: the wall jump ability.
namespace MoreMountains.CorgiEngine
{
    public class CharacterWalljump : CharacterAbility
    {
    }
}
