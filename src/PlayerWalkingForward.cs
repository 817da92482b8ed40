/*
 * Plays a door sequence when the player enters this trigger. The door animator is driven through
 * status values, the player is held in place, and control returns after two seconds. With no
 * movePosition the player waits while the door goes from status 1 to 3. With one, the player is
 * moved there first, and the king walks toward the foreground during the second second before the
 * door returns to 0.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class PlayerWalkingForward : MonoBehaviour
{
    public GameObject movePosition;
    [SerializeField] private Animator _doorAnimator;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Each entry starts a new coroutine.
        if (other.CompareTag("Player"))
        {
            StartCoroutine(EnterInDoor());
        }
    }

    IEnumerator EnterInDoor()
    {

        if (movePosition == null)
        {
            _doorAnimator.SetInteger("status", 1);
            // A running dash is stopped before control is taken, as in the other freeze paths.
            if (KingVariables._Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
            {
                KingVariables._Character.GetComponent<CharacterDash>().StopDash();
            }
            KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            KingVariables._Character._controller.SetForce(Vector2.zero);
            yield return new WaitForSeconds(2f);
            KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
            _doorAnimator.SetInteger("status", 3);
        }
        else
        {
            // The move comes before the door opens, so the walk animation plays at movePosition.
            KingVariables._Character.transform.position = movePosition.transform.position;
            _doorAnimator.SetInteger("status", 1);
            if (KingVariables._Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
            {
                KingVariables._Character.GetComponent<CharacterDash>().StopDash();
            }
            KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            KingVariables._Character._controller.SetForce(Vector2.zero);
            yield return new WaitForSeconds(1f);
            // One second frozen, one second of WalkForeGround, then the flag and the door are
            // reset and control returns.
            KingVariables._kingAnimator.SetBool("WalkForeGround",true);
            yield return new WaitForSeconds(1f);
            _doorAnimator.SetInteger("status", 0);
            KingVariables._kingAnimator.SetBool("WalkForeGround",false);
            KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        }

        
    }
}
