using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// The game's patrol: walks the character one way, first the way it faces. A wall or a hole ahead
	/// is told to the listeners of OnWallDetected and OnHoleDetected, which decide what to do (the
	/// troll stops, then turns); with no listener the patrol turns round itself. The hole is looked
	/// for below HoleDetectionOffset (mirrored to the way it walks), towards the gravity.
	/// </summary>
	public class AIActionPatrolTelvitor : AIAction
	{
		[SerializeField] private Vector3 holeDetectionOffset = new Vector3(1, 0, 0);
		[SerializeField] private float holeDetectionRaycastLength = 1f;

		public event Action OnWallDetected;
		public event Action OnHoleDetected;

		private Vector2 _direction;
		private CorgiController _controller;
		private CharacterHorizontalMovement _characterHorizontalMovement;

		public Vector3 HoleDetectionOffset
		{
			get => holeDetectionOffset;
			set => holeDetectionOffset = value;
		}

		protected override void Initialization()
		{
			_controller = GetComponent<CorgiController>();
			_characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
			_direction = GetComponent<Character>().IsFacingRight ? Vector2.right : Vector2.left;
		}

		public override void PerformAction()
		{
			_characterHorizontalMovement.SetHorizontalMove(_direction.x);
			if (_direction.x < 0 ? _controller.State.IsCollidingLeft : _controller.State.IsCollidingRight)
				Obstacle(OnWallDetected);
			else if (HoleAhead())
				Obstacle(OnHoleDetected);
		}

		public void GoLeft()
		{
			_direction = Vector2.left;
		}

		public void GoRight()
		{
			_direction = Vector2.right;
		}

		private bool HoleAhead()
		{
			bool ceiling = _controller.Parameters.Gravity > 0;
			if (!(ceiling ? _controller.State.IsCollidingAbove : _controller.State.IsCollidingBelow)) return false;
			Vector2 origin = transform.position + new Vector3(holeDetectionOffset.x * _direction.x, holeDetectionOffset.y);
			return !Physics2D.Raycast(origin, ceiling ? Vector2.up : Vector2.down, holeDetectionRaycastLength, _controller.PlatformMask);
		}

		private void Obstacle(Action listeners)
		{
			if (listeners != null)
			{
				listeners();
			}
			else
			{
				_direction = -_direction;
			}
		}
	}
}
