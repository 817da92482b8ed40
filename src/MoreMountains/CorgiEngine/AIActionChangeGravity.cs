/*
 * AI action that rewrites the controller's default gravity each time it runs and, if enabled,
 * makes the character invulnerable and stops its contact damage while grounded. Entering the state
 * can switch that protection back off.
 */
using UnityEngine;
using MoreMountains.Tools;
using NaughtyAttributes;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Simply changes the gravity of the character 
	/// </summary>
	public class AIActionChangeGravity : AIAction
	{
		public float changeGravityTo = -30f;

		public bool invincibilityOnGrounded;
		public bool disableInvincibilityOnInit;

		private CorgiController _controller;
		private Health _health;
		private DamageOnTouch _damageOnTouch;
		protected override void Initialization()
		{
			_controller = this.gameObject.GetComponent<CorgiController>();
			_health = this.gameObject.GetComponent<Health>();
			_damageOnTouch = this.gameObject.GetComponent<DamageOnTouch>();
		}

		public override void OnEnterState()
		{
			// Undoes what PerformAction may have set earlier. This needs Health and DamageOnTouch
			// on the same object.
			if (disableInvincibilityOnInit)
			{
				_health.Invulnerable = false;
				_damageOnTouch.enabled = true;
			}
		}

		/// <summary>
		/// On PerformAction we change our gravity
		/// </summary>
		public override void PerformAction()
		{
			// This changes DefaultParameters, and nothing here restores the old value when the
			// state ends.
			_controller.DefaultParameters.Gravity = changeGravityTo;
			// Grounding is checked on every call, so protection starts once the character lands
			// during this state.
			if ((invincibilityOnGrounded) && (_controller.State.IsGrounded))
			{
				_health.Invulnerable = true;
				_damageOnTouch.enabled = false;
			}
		}
	}
}
