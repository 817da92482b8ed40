// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterDash: the dash ability; StopDash
// ends a dash under way, the character back to idle and its speed stopped.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterDash : CharacterAbility
    {
        public virtual void StopDash()
        {
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing) return;
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
            _controller.SetForce(Vector2.zero);
        }
    }
}
