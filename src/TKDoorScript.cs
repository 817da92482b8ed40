/*
 * Opens a door that sends the King to another level, or closes it behind him, and drives a short
 * scripted walk while he is frozen. Awake and Start fetch the same sibling components and the King
 * animator from KingVariables, and the coroutines rely on them being set. Opening hides the key
 * action, freezes the King, animates the door, then calls GoToNextLevelFromMap. Closing plays the
 * scripted walk only when the King is near. Otherwise it sets the door's "status" according to
 * whether the save key exists.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the behavior of a door that leads to another level.
/// </summary>
public class TKDoorScript : MonoBehaviour {

    /// <summary>Reference to the doorAnimator.</summary>
    private Animator doorAnimator;

    /// <summary>Reference to the kingAnimator.</summary>
    private Animator kingAnimator;

    /// <summary>Reference to FreezeKingScript.</summary>
    private FreezeKingScript _freezeKingScript;

    /// <summary>Reference to the Key Action Door.</summary>
    [SerializeField]
    private GameObject keyActionGameObject;

    /// <summary>Game Object to calculate the distance to see if the King is near the door.</summary>
    [SerializeField]
    private GameObject distanceReferenceGameObject;

    /// <summary>Seconds to let King animation to start.</summary>
    [SerializeField]
    private float openDoorAnimationTime;

    /// <summary>Seconds to let King animation to be completed.</summary>
    [SerializeField]
    private float kingWalkBackgroundTime;

    /// <summary>
    /// Level name passed with entryPointNumber to GoToNextLevelFromMap when the door opens.
    /// </summary>
    [SerializeField]
    private string goToLevelName;

    [SerializeField]
    private int entryPointNumber;

    /// <summary>
    /// Save key checked by CloseDoorCoroutine and CheckES3. When it exists, the key action collider
    /// is enabled and the door status becomes -3.
    /// </summary>
    [SerializeField]
    private string keyES3Name;

    [SerializeField]
    private MMFeedbacks openDoorFeedBack;

    [SerializeField]
    private MMFeedbacks preCloseDoorFeedBack;

    [SerializeField]
    private MMFeedbacks closeDoorFeedBack;

    /// <summary>Reference to the GoToLevelEntryPoint</summary>
    private GoToLevelEntryPoint _goToLevelEntryPoint;

    /// <see cref="MonoBehaviour.Awake"/>
    private void Awake() {
        // Start repeats these assignments, so a King animator placed in KingVariables after this
        // Awake is still picked up before Start ends.
        kingAnimator = KingVariables._kingAnimator;
        doorAnimator = GetComponent<Animator>();
        _freezeKingScript = GetComponent<FreezeKingScript>();
        _goToLevelEntryPoint = GetComponent<GoToLevelEntryPoint>();
    }

    /// <see cref="MonoBehaviour.Start"/>
    private void Start() {
        kingAnimator = KingVariables._kingAnimator;
        doorAnimator = GetComponent<Animator>();
        _freezeKingScript = GetComponent<FreezeKingScript>();
        _goToLevelEntryPoint = GetComponent<GoToLevelEntryPoint>();
    }

    /// <summary>Calls Open Door Coroutine.</summary>
    public void StartOpenDoorCoroutine() {
        StartCoroutine(OpenDoorCoroutine());
    }

    /// <summary>Calls Close Door Coroutine.</summary>
    public void StartCloseDoorCoroutine() {
        StartCoroutine(CloseDoorCoroutine());
    }

    /// <summary>Coroutine which begins to travel.</summary>
    private IEnumerator OpenDoorCoroutine() {
        keyActionGameObject.SetActive(false);
        _freezeKingScript.FreezeKing();
        doorAnimator.SetInteger("status", 1);
        openDoorFeedBack?.PlayFeedbacks();
        yield return new WaitForSeconds(openDoorAnimationTime);
        kingAnimator.SetBool("WalkBackground", true);
        // Only a fifth of kingWalkBackgroundTime passes before the level change. For example, 5
        // seconds gives a 1 second wait.
        yield return new WaitForSeconds(kingWalkBackgroundTime / 5);
        _goToLevelEntryPoint.GoToNextLevelFromMap(goToLevelName, entryPointNumber);
    }

    /// <summary>Coroutine which closes the door.</summary>
    private IEnumerator CloseDoorCoroutine() {
        doorAnimator.SetInteger("status", -1);
        // The scripted close runs only when the King is within 15 units of the reference object.
        if (Vector3.Distance(KingVariables._theKing.transform.position, distanceReferenceGameObject.transform.position) < 15) {
            // This method sets the flag to true but never sets it back.
            PersistentSingleton<GameManager>.Instance.avoidNormalState = true;
            keyActionGameObject.GetComponent<BoxCollider2D>().enabled = false;
            preCloseDoorFeedBack?.PlayFeedbacks();
            kingAnimator.SetBool("WalkForeGround", true);
            _freezeKingScript.FreezeKing();
            // The bound is recomputed from Time.deltaTime on each pass, so the loop lasts about
            // 0.67 seconds (about 40 frames at 60 fps). Every frame it zeroes the King's
            // horizontal force, stops any dash in the "Dashing" state and forces
            // ControlledMovement, so input cannot move him during the walk.
            for (int i = 0; i < 0.67 / Time.deltaTime; i++) {
                KingVariables._Character._controller.SetHorizontalForce(0);
                if (KingVariables._Character._animator.GetCurrentAnimatorStateInfo(0).IsName("Dashing")) {
                    KingVariables._characterDash.StopDash();
                }
                KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
                yield return null;
            }
            kingAnimator.SetBool("WalkForeGround", false);
            kingAnimator.SetBool("Idle", true);
            // Same per-frame lock for about 1.5 seconds (about 90 frames at 60 fps) while the Idle
            // animation plays.
            for (int i = 0; i < 1.5 / Time.deltaTime; i++) {
                KingVariables._Character._controller.SetHorizontalForce(0);
                if (KingVariables._Character._animator.GetCurrentAnimatorStateInfo(0).IsName("Dashing")) {
                    KingVariables._characterDash.StopDash();
                }
                KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
                yield return null;
            }
            closeDoorFeedBack?.PlayFeedbacks();
            doorAnimator.SetInteger("status", 0);
            // The King stays frozen for 1 second after the door shuts. The collider comes back 0.1
            // seconds after unfreezing.
            yield return new WaitForSeconds(1);
            _freezeKingScript.UnFreezeKing();
            yield return new WaitForSeconds(0.1f);
            keyActionGameObject.GetComponent<BoxCollider2D>().enabled = true;
        } else {
            // When the King is far away, a saved key gives status -3 with the collider enabled.
            // Without the key, status is -2 and the collider is left as it was.
            if (ESAsync.KeyExists(keyES3Name)) {
                keyActionGameObject.GetComponent<BoxCollider2D>().enabled = true;
                doorAnimator.SetInteger("status", -3);
            } else {
                doorAnimator.SetInteger("status", -2);
            }
        }
    }
    /// <summary>
    /// Repeats the key-found branch of the close coroutine. It changes nothing when the key is
    /// missing.
    /// </summary>
    public void CheckES3() {
        if (ESAsync.KeyExists(keyES3Name)) {
            keyActionGameObject.GetComponent<BoxCollider2D>().enabled = true;
            doorAnimator.SetInteger("status", -3);
        }
    }

    /// <summary>
    /// Saves both name and name + "Key" as true, for example "Cellar" and "CellarKey". CheckES3
    /// then reacts only if one of them equals keyES3Name.
    /// </summary>
    public void SaveES3AndCheck(string name) {
        ESAsync.Save<bool>(name, true);
        ESAsync.Save<bool>(name + "Key", true);
        CheckES3();
    }
}
