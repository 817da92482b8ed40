using UnityEngine;
using MoreMountains.Tools;
using NaughtyAttributes;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This action makes the character dodge once, moving away from the direction it's facing
	/// </summary>
	public class AIActionDodgeTelvitor : AIAction
    {
		public float aiSpeedWhenActive = 15f;
		public float acelerationSpeed;
		protected float baseSpeed;
		public float MinimumDistance = 1f;
        protected Animator _animator;
		private bool dodging = false;
        
        protected CharacterHorizontalMovement _characterHorizontalMovement;

        /// <summary>
        /// Initialization
        /// </summary>
        protected override void Initialization()
		{
			_characterHorizontalMovement = this.gameObject.GetComponent<CharacterHorizontalMovement>();
			_animator = this.gameObject.GetComponentInChildren<Animator>();
			baseSpeed = aiSpeedWhenActive;
		}

		/// <summary>
		/// On PerformAction we set the animator status and start a dodge if we're not dodging yet
		/// </summary>
		public override void PerformAction()
		{
			_animator.SetInteger("status", 1);
			// The flag limits Dodge to one call per state, and OnExitState clears it. If there is
			// no target on that call, no dodge happens until the state is left.
			if (dodging == false) {
				dodging = true;
				Dodge();
			}
		}

		protected virtual void Dodge()
		{
			if (_brain.Target == null)
			{
				_characterHorizontalMovement.SetHorizontalMove(0f);
				return;
			}
			// Dodge runs once per state, so the speed applied is baseSpeed, and OnExitState undoes
			// the increment.
			_characterHorizontalMovement.MovementSpeed = aiSpeedWhenActive;
			aiSpeedWhenActive += acelerationSpeed;
			// The character moves against its facing direction, backwards.
			if (this.gameObject.GetComponent<Character>().IsFacingRight)
			{
				_characterHorizontalMovement.SetHorizontalMove(-1f);
			}
            else
			{
				_characterHorizontalMovement.SetHorizontalMove(1f);
            }
		}

        public override void OnExitState()
        {
            base.OnExitState();
            aiSpeedWhenActive = baseSpeed;

			_characterHorizontalMovement.SetHorizontalMove(0f);
			dodging = false;
        }
	}
}
