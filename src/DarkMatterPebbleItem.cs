/*
 * Dark matter pickup that bursts out from its spawn point, pauses, then homes in on the king while
 * its particle trails shorten as it gets close. The Start coroutine drives the movement, and
 * Update steers the pebble and rescales the trail lifetimes. Pick adds the value to the game
 * manager and turns a reached requirement into one level up with an ability point, a full heal, a
 * feedback and a new requirement. It then saves the four dark matter values. Pebbles that appear
 * once the player is at level 20 destroy themselves.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Scripts.Controller.AchievementControllers;

public class DarkMatterPebbleItem : PickableItem {
	
	[SerializeField] private float appearDistance = 3f;
	[SerializeField] private float appearTravelTime = 0.5f;
	[SerializeField] private float waitTime = 1f;
	[SerializeField] private float travelSpeed = 2f;
	[SerializeField] private float rotationSpeed = 40f;

	[SerializeField] private ParticleSystem[] trailsSystems = new ParticleSystem[0];

	private bool moving = true;
	private float[] trailsLifeTimes;
	private Transform _target;

	[SerializeField] public int value;
	
	private bool _rotate;

	private bool pick;

	private float _distanceToTarget;

	private void Awake() {

		// At the level cap the pebble is removed before it can move or be picked.
		if (GameManager.Instance.currentPlayerLevel >= 20) 
		{
			Destroy(gameObject);
			return;
		}
		
		// Keeps each trail's configured lifetime, in the same order as trailsSystems, so it can
		// later be scaled down or faded from that value.
		trailsLifeTimes = trailsSystems.Select(s => s.trails.lifetime.constantMax).ToArray();

		// The outward move in Start follows transform.right, so this random angle sets the
		// direction the pebble bursts toward.
		if (moving) transform.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);
	}

	private IEnumerator Start() {
		base.Start();
		
		if (moving) {
			_target = KingVariables._theKing.transform;

			Vector3 finalPos = transform.position + transform.right * appearDistance;

			// The outward leg runs at appearDistance / appearTravelTime units per second, so with
			// 3 and 0.5 it moves at 6 units per second and lasts about half a second.
			while (!Mathf.Approximately(Vector3.Distance(transform.position, finalPos), 0)) {
				transform.position = Vector3.MoveTowards(transform.position, finalPos, appearDistance / appearTravelTime * Time.deltaTime);
				yield return null;
			}

			yield return new WaitForSeconds(waitTime);

			_rotate = true;

			// The pebble moves along its own facing rather than straight at the king, and Update
			// turns that facing. The king's controller speed is added so the pebble can catch a
			// moving king. The loop ends within 0.5 units of the king or once the pebble is
			// picked.
			while (Vector3.Distance(transform.position, _target.position) > 0.5f && !pick)
			{
				transform.position +=
					transform.right * ((travelSpeed + KingVariables._corgiController.Speed.magnitude) * Time.deltaTime);
				yield return null;
			}
		}
	}
	
	private void Update() {
		if (moving) {
			if (!_rotate) return;
			
			// The turn rate scales with distance: at 80 units the full rotationSpeed applies and
			// at 40 units half of it, so the pebble turns more slowly as it closes in.
			float amount = Vector3.Distance(transform.position, _target.position) / 80f;

			Quaternion startRotation = transform.rotation;
			
			Vector3 targetDir = _target.position - transform.position;
			
			// The signed angle about z from world right to the target gives the rotation that
			// points transform.right at the king.
			Quaternion endRotaion = Quaternion.AngleAxis(Vector3.SignedAngle(Vector3.right, targetDir, Vector3.forward), Vector3.forward);
			
			transform.rotation = Quaternion.RotateTowards(startRotation, endRotaion, rotationSpeed * amount * Time.deltaTime);
		}

		_distanceToTarget = Vector3.Distance(transform.position, _target.position);
		
		if (_distanceToTarget <= 10) {
			for (int i = 0; i < trailsSystems.Length; i++) {
				// Distances from 0.4 to 10 map linearly onto lifetimes from zero up to the stored
				// lifetime, so at 5.2 units a trail keeps half its original lifetime.
				float trailLifeTime = MMMaths.Remap(Mathf.Clamp(_distanceToTarget, 0, 10), 0.4f, 10, 0, trailsLifeTimes[i]);

				var trailModule = trailsSystems[i].trails;
				trailModule.lifetime = new ParticleSystem.MinMaxCurve(trailLifeTime);
			}
		}
	}

	protected override bool CheckIfPickable()
	{
		return GameManager.Instance.canPickDarkMatter && base.CheckIfPickable();
	}

	protected override void Pick()
	{
		pick = true;
		GameManager.Instance.currentDarkMatter += value;

		// Matter that reaches the requirement levels up.
		if (GameManager.Instance.currentDarkMatter >= GameManager.Instance.requiredDarkMatter) {
			// Only the surplus carries over, and a single pick gives at most one level even if the
			// surplus also exceeds the new requirement.
			GameManager.Instance.currentDarkMatter -= GameManager.Instance.requiredDarkMatter;

			GameManager.Instance.currentPlayerLevel = Mathf.Min(20, GameManager.Instance.currentPlayerLevel + 1);

			if (GameManager.Instance.currentPlayerLevel == 20) {
				AchievementController.Achievements.achieve(AchievementConstants.Game.LevelUpTo20);
			}

			GameManager.Instance.currentAbilityPoints++;

			AchievementController.Achievements.CheckAbilityPoints(GameManager.Instance.currentAbilityPoints);
			
			// The requirement is base^(1 + (level + 1) / decimalDivider), truncated to int. For
			// example, with base 10, divider 2 and level 1 the result is 10^2 = 100.
			GameManager.Instance.requiredDarkMatter =
				(int) Mathf.Pow(GameManager.Instance.baseRequiredDarkMatter,
					1f + ((GameManager.Instance.currentPlayerLevel + 1) / GameManager.Instance.decimalDivider));

			KingVariables._skillController.PlayLevelUpFeedback();
			
			KingVariables._healthController.FullHeal();
			
			GameManager.Instance.lvlUp = true;

			// If no HUD is in the scene, FindObjectOfType returns null and the call is skipped.
			FindObjectOfType<DarkMatterHUD>()?.LevelUp(0.2f);
		}

		// The values are saved on every pick, whether or not a level was gained.
		SaveDarkMatter();
	}
	
	/// <summary>
	/// Automatic pickup waits autoPickTime, fades every trail from its stored lifetime to zero over
	/// 0.5 s, then plays the feedback, picks and destroys the pebble. Within 10 units the fade step
	/// does nothing, because Update already sets the lifetimes there.
	/// </summary>
	protected override IEnumerator AutoPickCoroutine() {
		yield return new WaitForSeconds(autoPickTime);
		
		for (int i = 0; i < trailsSystems.Length; i++) {
			var trailModule = trailsSystems[i].trails;

			DOVirtual.Float(trailsLifeTimes[i], 0, 0.5f, (val) => {
				if (_distanceToTarget <= 10) return;
				
				trailModule.lifetime = new ParticleSystem.MinMaxCurve(val);
			}).SetEase(Ease.Linear).SetAutoKill();
		}

        yield return new WaitForSeconds(0.5f);

        PickFeedbacks?.PlayFeedbacks();
        Pick();
        Destroy(gameObject);
	}

	private void SaveDarkMatter() {
		ESAsync.Save("DarkMatter.CurrentDarkMatter", GameManager.Instance.currentDarkMatter);
		ESAsync.Save("DarkMatter.RequiredDarkMatter", GameManager.Instance.requiredDarkMatter);
		ESAsync.Save("DarkMatter.CurrentAbilityPoints", GameManager.Instance.currentAbilityPoints);
		ESAsync.Save("DarkMatter.CurrentPlayerLevel", GameManager.Instance.currentPlayerLevel);
	}

	private void OnCollisionEnter2D(Collision2D other) {
		_pickingCollider = other.collider;
		
		// Stops this component's coroutines, including the movement loop started in Start, so a
		// pebble picked by collision does not keep moving.
		StopAllCoroutines();
		
		PickItem();
	}
}
