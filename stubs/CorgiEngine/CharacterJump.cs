// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterJump: the character's jump ability
// and how many jumps it allows before landing.
namespace MoreMountains.CorgiEngine
{
    public class CharacterJump : CharacterAbility
    {
        public int NumberOfJumps = 2;
    }
}
