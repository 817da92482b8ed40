// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterHorizontalMovement: each frame it
// turns the character to face the way its horizontal move goes and sets the controller's horizontal
// speed to that move times MovementSpeed times MovementSpeedMultiplier. An AI sets the move, which
// stays until set again; the game reads the move. The game's own:
// FullyDisableHorizontalMovementController stops the move and forbids it until
// EnableHorizontalMovementController.
namespace MoreMountains.CorgiEngine
{
    public class CharacterHorizontalMovement : CharacterAbility
    {
        public float MovementSpeed = 6f;

        public float MovementSpeedMultiplier { get; set; } = 1f;

        public float _horizontalMovement { get; protected set; }

        public virtual void SetHorizontalMove(float value) => _horizontalMovement = value;

        public void FullyDisableHorizontalMovementController()
        {
            _horizontalMovement = 0f;
            AbilityPermitted = false;
        }

        public void EnableHorizontalMovementController() => AbilityPermitted = true;

        public override void ProcessAbility()
        {
            if (!AbilityPermitted) return;
            if (_horizontalMovement > 0f && !_character.IsFacingRight) _character.Face(Character.FacingDirections.Right);
            else if (_horizontalMovement < 0f && _character.IsFacingRight) _character.Face(Character.FacingDirections.Left);
            _controller.SetHorizontalForce(_horizontalMovement * MovementSpeed * MovementSpeedMultiplier);
        }
    }
}
