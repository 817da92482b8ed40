using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// Represents a script that manages the positioning flee of a boss character.
/// </summary>
public class SwordBossFleeTrapsController : MonoBehaviour {
    public float timer;

    public float timeToSheathe;

    /// <summary>Reference to the boss sword animator.</summary>
    public Animator bossSwordAnimator;

    /// <summary>Flag indicating whether the sword is about to attack or not</summary>
    private bool _attack;

    /// <summary>Flag indicating whether the sword is about to sheathe or not</summary>
    private bool _sheathe;

    [SerializeField]
    private MMFeedbacks sheatheFeedbacks;

    [SerializeField]
    private MMFeedbacks unsheateFeedbacks;

    [SerializeField]
    private MMFeedbacks attackFeedbacks;

    /// <see cref=> "OnTriggerEnter2D"</see>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.name == "The King") {
            StartCoroutine(CounterDownToAttack());
        }
    }

    /// <see cref=> "OnTriggerExit2D"</see>
    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.name == "The King") {
            // While unsheathing, the sword is sheathed at once. During an attack, it waits
            // timeToSheathe first.
            if (_sheathe || _attack) {
                StopAllCoroutines();
                StartCoroutine(SwordSheathe());
            } else {
                // Status 3 is the attack state. When the player leaves mid-delay, the sword is
                // sheathed directly and the countdown is stopped.
                if (bossSwordAnimator.GetInteger("status") == 3) {
                    if (sheatheFeedbacks && !sheatheFeedbacks.IsPlaying) {
                        sheatheFeedbacks?.PlayFeedbacks();
                    }
                    bossSwordAnimator.SetInteger("status", 2);
                }
                StopAllCoroutines();
            }
        }
    }

    /// <summary>Coroutine that manages the counter to attack.</summary>
    /// <returns>Wait until attack is complete</returns>
    private IEnumerator CounterDownToAttack() {
        // If the sword is still attacking when the player re-enters, it is sheathed before the
        // countdown restarts.
        if (bossSwordAnimator.GetInteger("status") == 3) {
            yield return new WaitForSeconds(timeToSheathe);
            if (sheatheFeedbacks && !sheatheFeedbacks.IsPlaying) sheatheFeedbacks?.PlayFeedbacks();
            bossSwordAnimator.SetInteger("status", 2);
        }
        // Timer counts the full delay, including the fixed four-second unsheathe phase, so it
        // should be at least 4.
        yield return new WaitForSeconds(timer - 4);
        bossSwordAnimator.SetInteger("status", 1);
        unsheateFeedbacks?.PlayFeedbacks();
        // _sheathe marks the unsheathing phase, and _attack marks an active attack. Exit uses
        // these flags to decide how to put the sword away.
        _sheathe = true;
        yield return new WaitForSeconds(4f);
        _attack = true;
        _sheathe = false;
        attackFeedbacks?.PlayFeedbacks();
        bossSwordAnimator.SetInteger("status", 3);
    }

    /// <summary>Coroutine that manages the sword to sheathe.</summary>
    /// <returns>Wait until sheathe is complete</returns>
    private IEnumerator SwordSheathe() {
        if (_sheathe) {
            _sheathe = false;
            attackFeedbacks?.StopFeedbacks();
            sheatheFeedbacks?.PlayFeedbacks();
            bossSwordAnimator.SetInteger("status", 2);
        } else if (_attack) {
            _attack = false;
            attackFeedbacks?.StopFeedbacks();
            yield return new WaitForSeconds(timeToSheathe);
            sheatheFeedbacks?.PlayFeedbacks();
            bossSwordAnimator.SetInteger("status", 2);
        }
    }
}
