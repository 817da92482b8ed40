/*
 * Reward pickup that freezes the king with gravity off, hides its sprite, saves the configured
 * flag and plays the power-up animation and feedback. After 6.25 seconds it restores the king and,
 * if a flowchart is assigned, runs its Init block. Start looks up the power-up feedback by name
 * among the king's children.
 */
using System.Collections;
using DG.Tweening;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using System.Linq;

public class GotWeaponItem : PickableItem {
	
	private Collider2D _collider2D;

	private FreezeKingScript _freezeKingScript;
	private Animator _kingAnimator;

	[SerializeField] private Flowchart _flowchart;
	[SerializeField] private GameObject _sprite;
	[SerializeField] private string _variableToSave;

	private MMFeedbacks _kingFeedbacks;

	protected override void Start() {
		base.Start();

		_freezeKingScript = GetComponent<FreezeKingScript>();

		_kingAnimator = KingVariables._kingAnimator;

		_kingFeedbacks = KingVariables._theKing.GetComponentsInChildren<MMFeedbacks>().FirstOrDefault(f => f.name == "FBPowerUp");

		_kingFeedbacks?.Initialization();
	}

	protected override void Pick() {
		StartCoroutine(PickWeaponItem());
	}

	private IEnumerator PickWeaponItem() {
		_freezeKingScript.FreezeKing();
		_freezeKingScript.GravityOff();

		_sprite.SetActive(false);

		// An empty variable name means nothing is saved for this item.
		if (_variableToSave.Length > 0) {
			ESAsync.Save(_variableToSave, true);
		}

		_kingAnimator.SetBool("PowerUp", true);

		_kingFeedbacks?.PlayFeedbacks();

		yield return new WaitForSeconds(6.25f);

		_kingAnimator.SetBool("PowerUp", false);

		_freezeKingScript.UnFreezeKing();
		_freezeKingScript.GravityOn();

		if (_flowchart) {
			_flowchart.ExecuteBlock("Init");
		}
	}
}
