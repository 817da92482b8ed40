using MoreMountains.CorgiEngine;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the behavior of a spider enemy in the game, handling attacks based on proximity to the player.
/// </summary>
public class SpiderEnemyController : MonoBehaviour {

    private float distanceToPlayer;

    /// <summary>
    /// Horizontal force reached at maxDistance before forcePowerUp is added.
    /// </summary>
    public float maxHorizontalForce;

    public float verticalForce;

    public float forcePowerUp;

    public float maxJumpForce;

    /// <summary>
    /// Distance at which the scaled force equals maxHorizontalForce; it must not be zero.
    /// </summary>
    public float maxDistance = 25;

    public float timeBetweenAttacks;

    private CharacterJump _characterJump;
    private CharacterHorizontalMovement _characterHorizontalMovement;
    private CorgiController _corgiController;
    private Character _character;

    /// <summary>Reference to the animator.</summary>
    public Animator _animator;


    /// <summary>Flag indicating if the enemy is currently attacking.</summary>
    private bool attacking;

    /// <summary>Flag indicating if the enemy has just returned to the ground.</summary>
    private bool justGrounded;

    /// <see cref="MonoBehaviour.Update"/>
    private void Update() {
        // Landing ends any sliding motion and is the only place that re-arms the next jump attack.
        if (_corgiController.State.JustGotGrounded) {
            _characterHorizontalMovement.SetHorizontalMove(0);
            _animator.SetInteger("status", 0);
            justGrounded = true;
        }
    }

    /// <see cref="MonoBehaviour.Start"/>
    private void Start() {
        _characterJump = GetComponent<CharacterJump>();
        _characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
        _corgiController = GetComponent<CorgiController>();
        _character = GetComponent<Character>();
        _characterJump.JumpHeight = verticalForce;
        // Death clears the attack flags so a respawned spider can attack again at once.
        GetComponent<Health>().OnDeath += OnDeath;
    }

    /// <summary>Operations after death.</summary>
    private void OnDeath() {
        attacking = false;
        justGrounded = true;
        _animator.SetInteger("status", 0);
    }

    /// <summary>
    /// Coroutine that controls the behavior of the spider enemy attack actions.
    /// </summary>
    /// <returns>Wait until next frame.</returns>
    private IEnumerator SearchAndJump() {
        // Both guards together allow one attack per landing: a second Action call during an attack
        // or while airborne does nothing.
        if (attacking) yield break;
        if (!justGrounded) yield break;
        justGrounded = false;
        attacking = true;
        _animator.SetInteger("status", 1);
        yield return new WaitForSeconds(0.2f);
        // Equal x positions match neither branch, so the facing is left as it was.
        if (transform.position.x < KingVariables._theKing.transform.position.x) {
            StartCoroutine(changeToRight());
        }
        if (transform.position.x > KingVariables._theKing.transform.position.x) {
            StartCoroutine(changeToLeft());
        }
        yield return new WaitForSeconds(0.05f);
        distanceToPlayer = Math.Abs(transform.position.x - KingVariables._theKing.transform.position.x);
        // Jump speed grows linearly with horizontal distance, then is capped. With
        // maxHorizontalForce 10, maxDistance 25, forcePowerUp 2 and a distance of 12.5, the force
        // is 12.5 * 10 / 25 + 2 = 7, unless maxJumpForce is lower.
        float horizontalForce = (distanceToPlayer * maxHorizontalForce) / maxDistance + forcePowerUp;
        if (horizontalForce > maxJumpForce) {
            horizontalForce = maxJumpForce;
        }
        // The direction comes from IsFacingRight, not from the side the player is on, so the turn
        // coroutines started above must flip the facing first.
        if (!_character.IsFacingRight) {
            _characterHorizontalMovement.SetHorizontalMove(-horizontalForce);
        } else {
            _characterHorizontalMovement.SetHorizontalMove(horizontalForce);
        }
        _characterJump.JumpStart();
        yield return new WaitForSeconds(timeBetweenAttacks);
        // The horizontal move stays at the jump force until this delay ends, unless a landing
        // clears it sooner in Update.
        _characterHorizontalMovement.SetHorizontalMove(0);
        _animator.SetInteger("status", 0);
        attacking = false;
    }

    /// <summary>
    /// Starts a jump attack towards the player
    /// </summary>
    public void Action() {
        StartCoroutine(SearchAndJump());
    }

    /// <summary>
    /// Change character to Left
    /// </summary>
    public IEnumerator changeToLeft() {
        // A zero-second wait still defers the move to a later frame.
        yield return new WaitForSeconds(0f);
        _characterHorizontalMovement.SetHorizontalMove(-1f);
    }

    /// <summary>
    /// Change character to Right
    /// </summary>
    public IEnumerator changeToRight() {
        yield return new WaitForSeconds(0f);
        _characterHorizontalMovement.SetHorizontalMove(1f);
    }
}
