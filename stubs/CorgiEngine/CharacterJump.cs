// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterJump: the character's jump ability.
// JumpStart throws the character up fast enough to rise JumpHeight against its gravity, while it has
// jumps left; landing gives back NumberOfJumps.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterJump : CharacterAbility
    {
        public int NumberOfJumps = 2;
        public float JumpHeight = 3f;

        protected int NumberOfJumpsLeft;

        protected override void Initialization()
        {
            base.Initialization();
            NumberOfJumpsLeft = NumberOfJumps;
        }

        public override void ProcessAbility()
        {
            if (_controller.State.JustGotGrounded) NumberOfJumpsLeft = NumberOfJumps;
        }

        public virtual void JumpStart()
        {
            if (NumberOfJumpsLeft <= 0) return;
            NumberOfJumpsLeft--;
            _controller.SetVerticalForce(Mathf.Sqrt(2f * JumpHeight * Mathf.Abs(_controller.Parameters.Gravity)));
        }
    }
}
