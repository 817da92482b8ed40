// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterStates: a character's conditions
// and movement states.
namespace MoreMountains.CorgiEngine
{
    public class CharacterStates
    {
        public enum CharacterConditions
        {
            Normal,
            ControlledMovement,
            Paused,
            Dead
        }

        public enum MovementStates
        {
            Idle,
            Dangling,
            InverseDangling,
            Dashing
        }
    }
}
