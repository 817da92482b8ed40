/*
 * Healing pickup that adds its resource amount to the king's healing component. Update starts a
 * magnet pull once the magnet is enabled or forced, the delay has passed, healing is not full and
 * the king is in range. It drops back to physics when healing fills or the king leaves that range,
 * and FixedUpdate does the moving. Picking also requires IsPickable, the base checks, a positive
 * amount and a healing component that accepts shards.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class HealingShardItem : PickableItem {

	[SerializeField] private int healingResourceAmount;
	[SerializeField] private float magnetMinDistance;
	[SerializeField] private float magnetSpeed;
	[SerializeField] private bool forceMagnet;

	public int HealingResourceAmount {
		get { return healingResourceAmount; }
		set { healingResourceAmount = value; }
	}

	/// <summary>
	/// Extra switch set from outside that blocks picking, apart from the base pickable state.
	/// </summary>
	public bool IsPickable { get; set; } = true;

	private Rigidbody2D _rigidbody2D;
	private CharacterHealing _characterHealing;
	private float _startMoveTime;
	private bool _move;
	private float _speedLerp;
	
	protected override void Start() {
		base.Start();

		_rigidbody2D = GetComponent<Rigidbody2D>();
		_characterHealing = KingVariables._characterHealing;
		// Unlike coins, the delay applies here even when forceMagnet is set.
		_startMoveTime = Time.time + KingVariables._characterMagnetItems.MagnetHealingBloodDelay;
	}

	private void Update() {
		if (!_move) {
			// Here forceMagnet does not bypass the pickable flag; it only bypasses the magnet
			// setting.
			if (pickable) {
				if (forceMagnet || KingVariables._characterMagnetItems.MagnetHealingBlood) {
					if (Time.time >= _startMoveTime &&
					    !_characterHealing.IsFull &&
					    CheckDistance()
					) {
						_move = true;
						_rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
						_rigidbody2D.velocity = Vector2.zero;
						_rigidbody2D.angularVelocity = 0;
						return;
					}
				}
			}
		}

		if (_move) {
			// The pull stops as soon as healing is full, so extra shards fall back to physics
			// instead of reaching the king.
			if (!_characterHealing.IsFull &&
			    CheckDistance()
			   ) {
				_speedLerp += Time.deltaTime * 2;
			} 
			else {
				_move = false;
				_rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
				_speedLerp = 0;
			}
		}
	}

	private void FixedUpdate() {
		if (_move) {
			Vector2 dir = (KingVariables._rigidbody2D.position - _rigidbody2D.position).normalized;

			// Speed ramps from zero to full over 0.5 s, and the MegaMagnet perk doubles the top
			// speed, as for coins.
			_rigidbody2D.position += dir * (Mathf.Lerp(0, magnetSpeed + (KingPerks.Perks[KingPerks.PerkId.MegaMagnet].Acquired ? magnetSpeed : 0), _speedLerp) * Time.fixedDeltaTime);
		}
	}

	protected override bool CheckIfPickable() {
		return IsPickable && base.CheckIfPickable() &&
		       healingResourceAmount > 0 &&
		       _characterHealing && _characterHealing.CanPickShards &&
		       !_characterHealing.IsFull;
	}
	
	protected virtual bool CheckDistance()
	{
		return Vector2.Distance(transform.position, KingVariables._theKing.transform.position) <
		       magnetMinDistance + (KingPerks.Perks[KingPerks.PerkId.MegaMagnet].Acquired ? magnetMinDistance : 0);
	}

	protected override void Pick() {
		_characterHealing.CurrentHealingResource += healingResourceAmount;
	}

	private void OnCollisionEnter2D(Collision2D other) {
		_pickingCollider = other.collider;

		PickItem();
	}

	private void OnCollisionStay2D(Collision2D other) {
		_pickingCollider = other.collider;

		PickItem();
	}
	
	private void OnTriggerStay2D(Collider2D other) {
		// A collider that is already recorded is skipped, so a lasting trigger contact does not
		// retry the pick on every physics step.
		if (other == _pickingCollider) return;
		
		_pickingCollider = other;

		PickItem();
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;

		Gizmos.DrawWireSphere(transform.position, magnetMinDistance);
		Gizmos.DrawWireSphere(transform.position, magnetMinDistance * 2);
	}
}
