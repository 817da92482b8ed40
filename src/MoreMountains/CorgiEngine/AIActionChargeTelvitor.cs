using UnityEngine;
using MoreMountains.Tools;
using NaughtyAttributes;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This action makes the character charge in the direction it's facing, speeding up every time it's performed
	/// </summary>
	public class AIActionChargeTelvitor : AIAction
    {
		public float aiSpeedWhenActive = 15f;
		public float acelerationSpeed;
		protected float baseSpeed;
        
        protected CharacterHorizontalMovement _characterHorizontalMovement;

        /// <summary>
        /// Initialization
        /// </summary>
        protected override void Initialization()
		{
			_characterHorizontalMovement = this.gameObject.GetComponent<CharacterHorizontalMovement>();
			baseSpeed = aiSpeedWhenActive;
		}

		/// <summary>
		/// On PerformAction we charge
		/// </summary>
		public override void PerformAction()
		{
			Charge();
		}

		protected virtual void Charge()
		{
			// Without a target the character stops and the speed does not grow.
			if (_brain.Target == null)
			{
				_characterHorizontalMovement.SetHorizontalMove(0f);
				return;
			}
			// The current speed is applied before it grows, so the first frame uses the base. With
			// 15 and acelerationSpeed 0.5 the frames run 15, 15.5, 16.
			_characterHorizontalMovement.MovementSpeed = aiSpeedWhenActive;
			aiSpeedWhenActive += acelerationSpeed;
			if (this.gameObject.GetComponent<Character>().IsFacingRight)
			{
				_characterHorizontalMovement.SetHorizontalMove(1f);
			}
            else
			{
				_characterHorizontalMovement.SetHorizontalMove(-1f);
			}
		}

        public override void OnExitState()
        {
            base.OnExitState();
            // Restores the speed captured in Initialization so each charge starts from the base
            // again.
            aiSpeedWhenActive = baseSpeed;

			_characterHorizontalMovement.SetHorizontalMove(0f);

		}
    }
}
