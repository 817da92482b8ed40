/*
 * Runs an ambush routine for a worm enemy on top of the IController base. Action launches the
 * Attack coroutine, which waits, surfaces facing the player, then on each frame picks an attack, a
 * faster chase or normal patrol by distance. It ends with either a strike or a disappearance, each
 * followed by a cooldown. _working keeps runs from overlapping, and _canTurn lets Update re-aim at
 * the player on a cooldown. Death stops the coroutine and all feedbacks, and revive clears the
 * state the coroutine may have left set.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

public class CosmosDarkWormEnemyController : IController
{
    private static readonly int AnimatorAppear = Animator.StringToHash("Appear");
    private static readonly int AnimatorDisappear = Animator.StringToHash("Disappear");
    private static readonly int AnimatorAttack = Animator.StringToHash("Attack");
    private static readonly int AnimatorDeath = Animator.StringToHash("Death");
    private static readonly int AnimatorWalkSpeed = Animator.StringToHash("WalkMod");
    [SerializeField] private float appearDelay;
    [SerializeField] private float disappearDelay;
    [SerializeField] private float attackCooldown;
    [SerializeField] private float chaseDistance;
    [SerializeField] private float chaseSpeed;
    /// <summary>
    /// Measured from the start of Attack, so appearDelay and the half-second surfacing wait count
    /// against it: with chaseMaxTime 5 and appearDelay 1, about 3.5 seconds of chasing remain.
    /// </summary>
    [SerializeField] private float chaseMaxTime;
    [SerializeField] private float attackDistance;
    [SerializeField] private float turnCooldown;
    
    [Header("Feedbacks")] 
    [SerializeField] private MMFeedbacks crawlFeedbacks;
    [SerializeField] private MMFeedbacks appearFeedbacks;
    [SerializeField] private MMFeedbacks disappearFeedbacks;
    [SerializeField] private MMFeedbacks patrolFeedbacks;
    [SerializeField] private MMFeedbacks chaseFeedbacks;
    [SerializeField] private MMFeedbacks attackFeedbacks;

    /// <summary>
    /// True from the start of Attack until after its cooldown, so Action ignores every call during
    /// that time.
    /// </summary>
    private bool _working;
    /// <summary>
    /// Lets Update re-aim only while chasing or patrolling with the player in range; it is off
    /// during a strike and while waiting out of range.
    /// </summary>
    private bool _canTurn;
    private float _nextTimeCanTurn;
    private float _chaseOverTime;
    
    protected override void Update()
    {
        base.Update();
        // Example: with turnCooldown 0.5, a worm that re-aims at time 10 can next turn at 10.5.
        if (_canTurn && health.IsAlive && _nextTimeCanTurn < Time.time)
        {
            LookAtPlayer();
            _nextTimeCanTurn = Time.time + turnCooldown;
        }
    }

    protected override void Start()
    {
        base.Start();
        crawlFeedbacks?.PlayFeedbacks();
    }

    public override void Action()
    {
        if (_working || !health.IsAlive) return;
        StartCoroutine(Attack());
    }

    private IEnumerator Attack()
    {
        _working = true;
        _chaseOverTime = Time.time + chaseMaxTime;
        // The worm stays still with its walk animation frozen while it waits to surface.
        characterHorizontalMovement.MovementSpeedMultiplier = 0;
        characterAnimator.SetFloat(AnimatorWalkSpeed, 0);
        crawlFeedbacks?.StopFeedbacks();
        
        //espera un tiempo y aparece
        yield return new WaitForSeconds(appearDelay);
        LookAtPlayer();
        characterAnimator.SetTrigger(AnimatorAppear);
        appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.5f);
        
        do
        {
            // Entered while the player is in range and chase time remains; otherwise the else
            // branch waits for the player or gives up.
            if (PlayerInRange && Time.time < _chaseOverTime)
            {
                while (Time.time < _chaseOverTime)
                {
                    var dist = Vector2.Distance(transform.position, KingVariables._theKing.transform.position);

                    //si el jugador esta en rango de ataque
                    if (dist < attackDistance && Time.time < _chaseOverTime)
                    {
                        //ataca
                        _canTurn = false;
                        characterHorizontalMovement.MovementSpeedMultiplier = 0;
                        characterAnimator.SetFloat(AnimatorWalkSpeed, 0);
                        characterAnimator.SetTrigger(AnimatorAttack);
                        chaseFeedbacks?.StopFeedbacks();
                        attackFeedbacks?.PlayFeedbacks();
                        //espera hasta que se acabe el ataque para reiniciar la rutina de ataque
                        yield return new WaitForSeconds(1f);
                        characterHorizontalMovement.MovementSpeedMultiplier = 1;
                        characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
                        crawlFeedbacks?.PlayFeedbacks();
                        yield return new WaitForSeconds(attackCooldown);
                        // _working is cleared only after the cooldown, so an Action during the
                        // strike or the cooldown is ignored.
                        _working = false;
                        yield break;
                    }

                    //si el jugador esta en rango de persecución
                    if (dist < chaseDistance && Time.time < _chaseOverTime)
                    {
                        //patrulla rapido
                        _canTurn = true;
                        characterHorizontalMovement.MovementSpeedMultiplier = chaseSpeed;
                        characterAnimator.SetFloat(AnimatorWalkSpeed, chaseSpeed);
                        patrolFeedbacks?.StopFeedbacks();
                        // Checking IsPlaying keeps the chase feedback from restarting on every
                        // frame; the patrol branch does the same.
                        if (chaseFeedbacks != null && !chaseFeedbacks.IsPlaying) chaseFeedbacks.PlayFeedbacks();
                    }
                    else
                    {
                        //patrulla normal
                        _canTurn = true;
                        characterHorizontalMovement.MovementSpeedMultiplier = 1;
                        characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
                        chaseFeedbacks?.StopFeedbacks();
                        if (patrolFeedbacks != null && !patrolFeedbacks.IsPlaying) patrolFeedbacks.PlayFeedbacks();
                    }

                    yield return null;
                    // When the player leaves range, the inner loop ends and the outer loop takes
                    // the waiting branch on its next pass.
                    if (!PlayerInRange) break;
                }
            }
            else
            {
                _canTurn = false;
                //patrulla normal
                characterHorizontalMovement.MovementSpeedMultiplier = 1;
                characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
                chaseFeedbacks?.StopFeedbacks();
                if(patrolFeedbacks != null && !patrolFeedbacks.IsPlaying) patrolFeedbacks.PlayFeedbacks();
                var endTime = Time.time + disappearDelay;
                // Waits up to disappearDelay for the player to come back into range.
                yield return new WaitWhile(() => !PlayerInRange && Time.time < endTime);
                // Example: if the chase window ran out with the player still in range, the wait
                // above ends at once but the time check is true, so the worm disappears. If the
                // player returns before the window closes, the outer loop runs again and the chase
                // resumes.
                if (!PlayerInRange || Time.time > _chaseOverTime)
                {
                    //si espera al jugador un tiempo o el jugador sale de su rango para de buscarlo
                    characterHorizontalMovement.MovementSpeedMultiplier = 1;
                    characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
                    characterAnimator.SetTrigger(AnimatorDisappear);
                    patrolFeedbacks?.StopFeedbacks();
                    disappearFeedbacks?.PlayFeedbacks();
                    yield return new WaitForSeconds(0.833f);
                    characterHorizontalMovement.MovementSpeedMultiplier = 1;
                    characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
                    crawlFeedbacks?.PlayFeedbacks();
                    yield return new WaitForSeconds(attackCooldown);
                    _working = false;
                    yield break;
                }
            }
            yield return null;
            
        } while (_working);

        _working = false;
    }

    protected override void OnEnemyDeath()
    {
        base.OnEnemyDeath();
        // Stopping Attack midway can leave _working or _canTurn set; OnEnemyRevive clears them.
        StopAllCoroutines();
        characterAnimator.SetTrigger(AnimatorDeath);
        crawlFeedbacks?.StopFeedbacks();
        appearFeedbacks?.StopFeedbacks();
        disappearFeedbacks?.StopFeedbacks();
        patrolFeedbacks?.StopFeedbacks();
        chaseFeedbacks?.StopFeedbacks();
        attackFeedbacks?.StopFeedbacks();
    }

    protected override void OnEnemyRevive()
    {
        base.OnEnemyRevive();
        _working = false;
        _canTurn = false;
        _nextTimeCanTurn = 0f;
        _chaseOverTime = 0f;
        characterHorizontalMovement.MovementSpeedMultiplier = 1;
        characterAnimator.SetFloat(AnimatorWalkSpeed, 1);
        crawlFeedbacks?.PlayFeedbacks();
    }

    public override void LookAtPlayer()
    {
        // facingDirection comes from the base class; rotating it by the transform gives the worm's
        // current forward.
        var forwards = transform.rotation * facingDirection;
        var toOther = KingVariables._theKing.transform.position - transform.position;
        // More than 90 degrees means the player is behind the worm. Example: facing right (1,0)
        // with the player at offset (-3,1), the angle is about 162 degrees, so the patrol reverses
        // to the left.
        if (Vector2.Angle(forwards,toOther) > 90)
        {
            if (character.IsFacingRight) aiActionPatrol.GoLeft();
            else aiActionPatrol.GoRight();
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Yellow shows chaseDistance and red shows attackDistance around the worm.
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, chaseDistance);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);
    }
}
