/*
 * Pickup that grants wall jump and wall clinging. When picked it freezes the king with gravity
 * off, hides its own sprite, saves two flags, enables both abilities and plays the power-up
 * animation and feedback. After 6.25 seconds it restores the king and runs the flowchart's Init
 * block.
 */
using System.Collections;
using DG.Tweening;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using System.Linq;

public class GotWallJump : PickableItem {

	private Collider2D _collider2D;

	private FreezeKingScript _freezeKingScript;
	private Animator _kingAnimator;

	[SerializeField] private Flowchart _flowchart;
	[SerializeField] private GameObject _sprite;

	private MMFeedbacks _kingFeedbacks;

	protected override void Start() {
		base.Start();

		_freezeKingScript = GetComponent<FreezeKingScript>();

		_kingAnimator = KingVariables._kingAnimator;

		// Uses the first feedback named FBPowerUp among the king's children; if there is none, the
		// initialise and play calls are skipped.
		_kingFeedbacks = KingVariables._theKing.GetComponentsInChildren<MMFeedbacks>().FirstOrDefault(f => f.name == "FBPowerUp");

		_kingFeedbacks?.Initialization();
	}

	protected override void Pick() {
		StartCoroutine(PickWallJump());
	}

	private IEnumerator PickWallJump() {
		_freezeKingScript.FreezeKing();
		_freezeKingScript.GravityOff();

		_sprite.SetActive(false);

		ESAsync.Save("GotWallJump", true);

		ESAsync.Save("HaveWallJump", true);

		KingVariables._characterWalljump.AbilityPermitted = true;
		KingVariables._characterWallClinging.AbilityPermitted = true;

		_kingAnimator.SetBool("PowerUp", true);

		_kingFeedbacks?.PlayFeedbacks();

		// The king stays frozen for the whole wait, and the flowchart starts only after he is
		// released.
		yield return new WaitForSeconds(6.25f);

		_kingAnimator.SetBool("PowerUp", false);

		_freezeKingScript.UnFreezeKing();
		_freezeKingScript.GravityOn();

		_flowchart.ExecuteBlock("Init");
	}
}
