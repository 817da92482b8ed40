/*
 * Coin pickup that adds its value to the game manager's coin total and can be pulled toward the
 * king. Update decides when the pull starts or stops and switches the rigidbody between kinematic
 * and dynamic. FixedUpdate moves the coin with a speed that ramps up over half a second.
 * Collisions and trigger overlaps go through PickItem, which the game manager's coin flag can
 * block.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

public class CoinItem : PickableItem {

	[Min(1)] public int value;
	[SerializeField] private bool afterDelay;
	[SerializeField] private float magnetMinDistance;
	[SerializeField] private float magnetSpeed;
	[SerializeField] private bool forceMagnet;

	private Rigidbody2D _rigidbody2D;
	private float _startMoveTime;
	private bool _move;
	private float _speedLerp;
	
	private void Awake() {
		_rigidbody2D = GetComponent<Rigidbody2D>();
		// With forceMagnet the start time is zero, so the pull can start at once; otherwise it
		// waits for the delay read from the shared magnet component.
		_startMoveTime = forceMagnet ? 0 : Time.time + KingVariables._characterMagnetItems.MagnetCoinsDelay;

		if (afterDelay) {
			StartCoroutine(AfterDelay());
		}
	}

	private void Update() {
		if (!_move) {
			if (forceMagnet || pickable) {
				if (forceMagnet || KingVariables._characterMagnetItems.MagnetCoins) {
					if (Time.time >= _startMoveTime && CheckDistance()) {
						_move = true;
						// A kinematic body is not moved by gravity or forces, so only the position
						// steps in FixedUpdate move it while it is pulled.
						_rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
						_rigidbody2D.velocity = Vector2.zero;
						_rigidbody2D.angularVelocity = 0;
						return;
					}
				}
			}
		}
		
		if (_move) {
			if (CheckDistance()) {
				// _speedLerp grows by 2 per second and Mathf.Lerp clamps it at 1, so full speed is
				// reached 0.5 s after the pull starts.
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

			// The MegaMagnet perk doubles the top speed: with magnetSpeed 5 the coin moves up to
			// 10 units per second once the ramp is complete.
			_rigidbody2D.position += dir * (Mathf.Lerp(0, magnetSpeed + (KingPerks.Perks[KingPerks.PerkId.MegaMagnet].Acquired ? magnetSpeed : 0), _speedLerp) * Time.fixedDeltaTime);
		}
	}

	protected virtual bool CheckDistance()
	{
		// The same perk doubles the pull radius, which is why the gizmo draws both the single and
		// the doubled radius.
		return Vector2.Distance(transform.position, KingVariables._theKing.transform.position) <
		       magnetMinDistance + (KingPerks.Perks[KingPerks.PerkId.MegaMagnet].Acquired ? magnetMinDistance : 0);
	}

	private IEnumerator AfterDelay() {
		yield return new WaitForSeconds(0.5f);

		pickable = true;
	}

	protected override bool CheckIfPickable()
	{
		return GameManager.Instance.canPickCoins && base.CheckIfPickable();
	}

	protected override void Pick()
	{
		GameManager.Instance.currentCoins += value;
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
		// A collider that is already recorded is skipped, so a trigger that stays in contact does
		// not call PickItem again on every physics step.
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
