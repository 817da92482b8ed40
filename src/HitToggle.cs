/*
 * Switch that toggles when an attack collider enters its trigger. Enable and Disable run their
 * UnityEvents and feedbacks and recolour and flip the sprite; Enable can also save a key made of
 * the object name plus the scene name, and an optional custom key. On Start a saved key is either
 * deleted or puts the switch in a used, locked state and replays it after 0.1 s. Invoke timers let
 * the switch toggle again after toggleWaitTime, or switch it off after disableActionsTime when
 * timer is set.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;

public class HitToggle : MonoBehaviour
{
	[SerializeField][Condition(nameof(multipleUses))]private float toggleWaitTime;
	[Space]
	[SerializeField] private bool timer;
	[SerializeField][Condition(nameof(timer))]private float disableActionsTime;

	[Header("Saving Settings")]
	[SerializeField] private bool save;
	[SerializeField] private bool deletePreviousSave;
	[SerializeField] private bool saveCustomVariable;
	[SerializeField] private string customVariableName;
	[SerializeField] private bool multipleUses = true;

	[Space]
	[SerializeField] private UnityEvent enableActions;
	[SerializeField] private UnityEvent disableActions;
	[SerializeField] private UnityEvent executeWhenSavedActions;

	private SpriteRenderer _spriteRenderer;
	private Color _spriteColorBackup;

	private bool _toggleAllowed = true;
	private bool _enabled;
	private bool _used;

	public bool triggerAnyWay;
	public bool withCinematic;
	
	public MMFeedbacks enableFeedbacks;
	public MMFeedbacks enableLoadFeedbacks;
	public MMFeedbacks disableFeedbacks;
	public MMFeedbacks executeWhenSaveFeedbacks;

	private void Awake() {
		_spriteRenderer = GetComponent<SpriteRenderer>();

		if (_spriteRenderer)
		{
			_spriteColorBackup = _spriteRenderer.color;
		}
	}

	private void Start() {
		// The key is the object name joined to the scene name, so an object "Lever" in scene
		// "Cave" uses "LeverCave".
		if (ESAsync.KeyExists(name + SceneManager.GetActiveScene().name)) {
			if (deletePreviousSave) {
				ESAsync.DeleteKey(name + SceneManager.GetActiveScene().name);
			}
			else {
				_toggleAllowed = false;
				_used = true;
				
				if (withCinematic) {
					// The cinematic path only runs the saved actions and feedback; it does not
					// call Enable, so the enable events and saving are not repeated.
					Invoke(nameof(ExecuteWhenSaved), 0.1f);
					return;
				}

				if (enableLoadFeedbacks) {
					// For 0.2 s the load feedback stands in for enableFeedbacks, so the Enable
					// invoked at 0.1 s plays it; afterwards the original feedback is restored.
					StartCoroutine(OverrideIEnumerator());
				}

				Invoke(nameof(Enable), 0.1f);
			}	
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {

		// A single-use switch ignores hits after its first use, including a use restored from a
		// save.
		if (!multipleUses && _used) return;

		// Because && binds tighter than ||, triggerAnyWay skips every other check. Otherwise the
		// switch must be allowed to toggle and be hit by a collider on the Attack layer whose name
		// starts with AttackCollider.
		if (_toggleAllowed &&
		    other.gameObject.layer == LayerMask.NameToLayer("Attack") &&
		    other.name.StartsWith("AttackCollider") || triggerAnyWay) {
			_toggleAllowed = false;

			_used = true;

			if (_enabled) {
				Disable();
				Invoke(nameof(AllowToggle), toggleWaitTime);
			}
			else {
				Enable();

				if (timer) {
					// With timer set, the switch turns itself off and accepts hits again
					// toggleWaitTime later: with 3 and 1 it turns off at 3 s and can be hit again
					// at 4 s.
					Invoke(nameof(Disable), disableActionsTime);
					Invoke(nameof(AllowToggle), disableActionsTime + toggleWaitTime);
				}
				else {
					Invoke(nameof(AllowToggle), toggleWaitTime);
				}

			}
		}
	}

	private void Enable() {
		_enabled = true;
		enableActions.Invoke();

		if (save) {
			// Only the presence of this key is checked in Start; the stored value is not read.
			ESAsync.Save(name + SceneManager.GetActiveScene().name, true);
		}

		if (saveCustomVariable) {
			if (customVariableName.Length > 0) {
				ESAsync.Save(customVariableName, true);
			}
		}

		if (_spriteRenderer) {
			_spriteRenderer.color = Color.green;
			_spriteRenderer.flipY = true;
		}

		enableFeedbacks?.PlayFeedbacks();
	}

	private void ExecuteWhenSaved() {
		executeWhenSaveFeedbacks?.PlayFeedbacks();
		_enabled = true;
		executeWhenSavedActions.Invoke();

		if (_spriteRenderer) {
			_spriteRenderer.color = Color.green;
			_spriteRenderer.flipY = true;
		}
	}

	private void Disable() {
		disableFeedbacks?.PlayFeedbacks();
		_enabled = false;
		disableActions.Invoke();

		if (_spriteRenderer) {
			_spriteRenderer.color = _spriteColorBackup;
			_spriteRenderer.flipY = false;
		}
	}

	private void AllowToggle() {
		_toggleAllowed = true;
	}

	private IEnumerator OverrideIEnumerator()
	{

		MMFeedbacks controlEnableFeedbacks = enableFeedbacks;

		enableFeedbacks = enableLoadFeedbacks;
		yield return new WaitForSeconds(0.2f);
		enableFeedbacks = controlEnableFeedbacks;
	}

	public void polarizeToggle() {
		HitToggle[] toggles = FindObjectsOfType<HitToggle>();

		foreach (HitToggle t in toggles) {
			Animator animator = t.GetComponent<Animator>();

			// Flips the status integer between 0 and 1 on every HitToggle in the scene, and any
			// other value becomes 1. Each HitToggle must have an Animator, because the result of
			// GetComponent is used directly.
			if (animator.GetInteger("status") == 0) animator.SetInteger("status", 1);
			else animator.SetInteger("status", 0);
		}
	}
}
