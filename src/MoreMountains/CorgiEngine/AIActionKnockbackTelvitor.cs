using UnityEngine;
using MoreMountains.Tools;
using NaughtyAttributes;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This action pushes the character away from the king when entering the state
	/// </summary>
	public class AIActionKnockbackTelvitor : AIAction
    {
		public float knockbackSpeed;
		
        
        protected CharacterHorizontalMovement _characterHorizontalMovement;
        protected Character _character;
        protected CorgiController _corgiController;

        /// <summary>
        /// Initialization
        /// </summary>
        protected override void Initialization()
		{
			_characterHorizontalMovement = this.GetComponent<CharacterHorizontalMovement>();
			_character = this.GetComponent<Character>();
            _corgiController = this.GetComponent<CorgiController>();
		}

		/// <summary>
		/// On PerformAction we do nothing
		/// </summary>
		public override void PerformAction()
		{

		}

        public override void OnExitState()
        {
            base.OnExitState();
		}

		public override void OnEnterState()
		{
			// Needs KingVariables._theKing to be set before entering. The push goes away from the
			// king on x, and an equal x pushes right.
			if (transform.position.x < KingVariables._theKing.transform.position.x) {
				// knockbackSpeed scales the move input, not MovementSpeed. The push is set only
				// here, since PerformAction does nothing.
				_characterHorizontalMovement.SetHorizontalMove(-1f * knockbackSpeed);
			} else {
				_characterHorizontalMovement.SetHorizontalMove(1f * knockbackSpeed);
			}
		}
	}
}
