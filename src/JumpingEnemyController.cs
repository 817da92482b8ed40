/*
 * Drives an enemy that hops toward the king through CorgiEngine character abilities. action()
 * starts SearchAndJump, which sets animation status 1, turns toward the king's x position and then
 * calls jumpToPlayer, whose horizontal speed grows with distance up to maxJumpForce. The search
 * flag limits this to one jump per landing: on the landing frame Update runs SearchDelay, which
 * stops movement, resets status to 0 and allows searching again 0.3 seconds later. While the
 * king's animator reports Hurt, the enemy's DamageOnTouch is switched off for 2 seconds.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;

public class JumpingEnemyController : MonoBehaviour
{
    float distanceToPlayer;
    public float maxHorizontalForce;
    public float verticalForce;
    public float forcePowerUp;
    public float maxJumpForce;
    public float maxDistance = 25;
    bool search = true;
    public bool mustStop;
    
    public CharacterJump _characterJump;
    public CharacterHorizontalMovement _characterHorizontalMovement;
    public CorgiController _corgiController;
    public Character _character;

    bool afterInit;

    public Animator _animator;
    
    void Start()
    {
        // The jump height is taken from verticalForce only here, so later changes to verticalForce
        // do not reach CharacterJump.
        _characterJump.JumpHeight = verticalForce;
    }
    
    void Update()
    {
        // While Hurt stays true, a new ManageDamage starts every frame, and the last of them
        // re-enables DamageOnTouch 2 seconds after the final frame with Hurt set.
        if (KingVariables._kingAnimator.GetBool("Hurt"))
        {
            StartCoroutine(ManageDamage());
        }
        
        // mustStop adds one more stop request on landing and is consumed here.
        if(_corgiController.State.JustGotGrounded)
        {
            StartCoroutine(SearchDelay());
            if(mustStop)
            {
                StartCoroutine(actionStop());
                _animator.SetInteger("status", 0);
                mustStop = false;
            }
        }
    }

    IEnumerator ManageDamage()
    {
        GetComponent<DamageOnTouch>().enabled = false;
        yield return new WaitForSeconds(2);
        GetComponent<DamageOnTouch>().enabled = true;
    }

    //calculate the distance between the player and the enemy
    public void jumpToPlayer()
    {
        distanceToPlayer = System.Math.Abs(transform.position.x - KingVariables._theKing.transform.position.x);

        // Example: with maxHorizontalForce 10, maxDistance 25 and forcePowerUp 2, a king 12.5
        // units away gives 12.5 * 10 / 25 + 2 = 7; at 0 units the result is just forcePowerUp, and
        // maxJumpForce caps it below.
        float _jumpForce = distanceToPlayer * maxHorizontalForce / maxDistance + forcePowerUp;
        //else get the max force established to jump
        if (_jumpForce > maxJumpForce)
        {
            _jumpForce = maxJumpForce;
        }

        //get the direction and make the enemy jump
        if(_character.IsFacingRight == false)
        {
            _characterHorizontalMovement.SetHorizontalMove(-_jumpForce);
        }
        else
        {
            _characterHorizontalMovement.SetHorizontalMove(_jumpForce);
        }

        _characterJump.JumpStart();
    }
    
    IEnumerator SearchAndJump()
    {
        // Search turns false at once and only comes back through SearchDelay on landing, so
        // repeated calls jump at most once per landing.
        if(search == true)
        {
            search = false;
            _animator.SetInteger("status", 1);
            yield return new WaitForSeconds(0.2f);
            
            // When the two x positions are equal, neither turn runs and the current facing is
            // kept.
            if(this.transform.position.x < KingVariables._theKing.transform.position.x)
            {
                StartCoroutine(changeToRight());
            }
            
            if(this.transform.position.x > KingVariables._theKing.transform.position.x)
            {
                StartCoroutine(changeToLeft());
            }

            // Jump waits another 0.05 seconds, so a permitted attempt jumps about 0.25 seconds
            // after action().
            StartCoroutine(Jump());
        }
    }

    public void action()
    {
        StartCoroutine(SearchAndJump());
    }

    public IEnumerator changeToLeft()
    {
        yield return new WaitForSeconds(0.0f);
        _characterHorizontalMovement.SetHorizontalMove(-1);
    }

    public IEnumerator changeToRight()
    {
        yield return new WaitForSeconds(0.0f);
        _characterHorizontalMovement.SetHorizontalMove(1);
    }

    public IEnumerator actionStop()
    {
        yield return new WaitForSeconds(0.0f);
        _characterHorizontalMovement.SetHorizontalMove(0);
    }

    public IEnumerator Jump()
    {
        yield return new WaitForSeconds(0.05f);
        jumpToPlayer();
    }

    public IEnumerator SearchDelay()
    {
        StartCoroutine(actionStop());
        _animator.SetInteger("status" , 0);
        yield return new WaitForSeconds(0.3f);
        search = true;
    }
}
