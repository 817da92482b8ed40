/*
 * Controls a troll enemy built on IController that patrols at one speed, pauses and turns at walls
 * or holes, and on Action charges toward where the player stood, then attacks for a random length
 * of time. Attack and ChangeDirection share _working, so only one of them runs at a time.
 * ObstacleDetected either starts a turn or, during an attack, sets _cantReachTarget to cut the
 * charge short. Every turn also mirrors the offsets of the movement and health box colliders.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class TrollEnemyController : IController
{
    [Header("Patrol")] 
    [SerializeField] private float patrolSpeed;

    [Header("Run To Player")] 
    [SerializeField] private float runSpeed;

    [Header("Attack")] 
    [SerializeField] private float distanceToAttack;
    [SerializeField] [MinMaxSlider(1f, 10f)] private Vector2 attacksRange;
    [SerializeField] private float timeAfterAttack;
    [SerializeField] private MMFeedbacks startAttackFeedbacks;
    private static readonly int AnimatorStatus = Animator.StringToHash("status");

    private bool _working;
    private bool _cantReachTarget;
    /// <summary>
    /// Taken from codeTransform rather than this object; its offset is mirrored together with the
    /// controller's on every turn.
    /// </summary>
    private BoxCollider2D _healthCollider;

    protected override void Awake()
    {
        base.Awake();
        _healthCollider = codeTransform.GetComponent<BoxCollider2D>();
    }

    protected override void Start()
    {
        base.Start();
        characterHorizontalMovement.MovementSpeed = patrolSpeed;
        // Walls and holes are handled the same way.
        aiActionPatrol.OnWallDetected += ObstacleDetected;
        aiActionPatrol.OnHoleDetected += ObstacleDetected;
    }

    public override void Action()
    {
        base.Action();
        // Attack returns at once if a turn or another attack is already running.
        StartCoroutine(Attack());
    }

    private IEnumerator Attack()
    {
        if (_working) yield break;
        _working = true;
        _cantReachTarget = false;
        // The troll turns first only when it faces away from the player: facing right with the
        // player to its left, or facing left with the player to its right.
        if (character.IsFacingRight && transform.position.x > KingVariables._theKing.transform.position.x)
        {
            //quedarse quieto un rato
            characterHorizontalMovement.MovementSpeedMultiplier = 0;
            characterAnimator.SetInteger(AnimatorStatus, 2);
            yield return new WaitForSeconds(0.556f);
            characterHorizontalMovement.MovementSpeedMultiplier = 1;
            characterAnimator.SetInteger(AnimatorStatus, 1);
            //darse la vuelta
            aiActionPatrol.GoLeft();
            character.Face(Character.FacingDirections.Left);
            //girar los box collider
            Vector3 aux = corgiController.BoxCollider.offset;
            // Scaling by (-1,1,1) negates x, so an offset of (0.4,1) becomes (-0.4,1). Each turn
            // must mirror both colliders, or they end up on the wrong side of the sprite.
            aux.Scale(new Vector3(-1, 1, 1));
            corgiController.BoxCollider.offset = aux;
            aux = _healthCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            _healthCollider.offset = aux;
        }
        else if (!character.IsFacingRight && transform.position.x < KingVariables._theKing.transform.position.x)
        {
            characterHorizontalMovement.MovementSpeedMultiplier = 0;
            characterAnimator.SetInteger(AnimatorStatus, 2);
            yield return new WaitForSeconds(0.556f);
            characterHorizontalMovement.MovementSpeedMultiplier = 1;
            characterAnimator.SetInteger(AnimatorStatus, 1);
            aiActionPatrol.GoRight();
            character.Face(Character.FacingDirections.Right);
            //girar los box collider
            Vector3 aux = corgiController.BoxCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            corgiController.BoxCollider.offset = aux;
            aux = _healthCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            _healthCollider.offset = aux;
        }
        //coge velocidad y va a por ti
        characterHorizontalMovement.MovementSpeed = runSpeed;
        characterAnimator.SetFloat("walkSpeed", 1.2f);
        // The player's position is read once, so the troll runs to where the player stood rather
        // than following them.
        var playerPos = KingVariables._theKing.transform.position;
        // The wait also ends when an obstacle is hit during the run, so the troll attacks where it
        // stops instead of waiting forever.
        yield return new WaitUntil(() => Vector2.Distance(transform.position, playerPos) < distanceToAttack || _cantReachTarget);
        characterHorizontalMovement.MovementSpeedMultiplier = 0;
        characterAnimator.SetInteger(AnimatorStatus, 3);
        startAttackFeedbacks?.PlayFeedbacks();
        // The int overload of Random.Range excludes its upper bound, hence the +1, and the casts
        // truncate. Example: attacksRange (2.0, 4.7) gives 2 to 4 repetitions, or 1.25 to 2.5
        // seconds.
        yield return new WaitForSeconds(0.625f * Random.Range((int)attacksRange.x, (int)attacksRange.y + 1));
        characterAnimator.SetInteger(AnimatorStatus, 0);
        startAttackFeedbacks?.StopFeedbacks();
        yield return new WaitForSeconds(timeAfterAttack);
        //al terminar el ataque vuelve a patrullar
        characterHorizontalMovement.MovementSpeed = patrolSpeed;
        characterAnimator.SetFloat("walkSpeed", 0.8f);
        characterHorizontalMovement.MovementSpeedMultiplier = 1;
        characterAnimator.SetInteger(AnimatorStatus, 1);
        _working = false;
    }
    
    private void ObstacleDetected()
    {
        // During an attack or a turn, an obstacle only marks the target as unreachable; Attack
        // resets this flag when it starts.
        if (_working)
        {
            _cantReachTarget = true;
            return;
        }
        StartCoroutine(ChangeDirection());
    }

    private IEnumerator ChangeDirection()
    {
        // Returns if an attack is running, so the attack's own obstacle handling applies instead.
        if (_working) yield break;
        //para unos segundos
        _working = true;
        characterHorizontalMovement.MovementSpeedMultiplier = 0;
        characterAnimator.SetInteger(AnimatorStatus, 2);
        yield return new WaitForSeconds(0.556f);
        characterHorizontalMovement.MovementSpeedMultiplier = 1;
        characterAnimator.SetInteger(AnimatorStatus, 1);
        //cambia de direccion
        if (character.IsFacingRight)
        {
            aiActionPatrol.GoLeft();
            character.Face(Character.FacingDirections.Left);
            //girar los box collider
            Vector3 aux = corgiController.BoxCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            corgiController.BoxCollider.offset = aux;
            aux = _healthCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            _healthCollider.offset = aux;
        }
        else
        {
            aiActionPatrol.GoRight();
            character.Face(Character.FacingDirections.Right);
            //girar los box collider
            Vector3 aux = corgiController.BoxCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            corgiController.BoxCollider.offset = aux;
            aux = _healthCollider.offset;
            aux.Scale(new Vector3(-1, 1, 1));
            _healthCollider.offset = aux;
        }
        _working = false;
    }

    private void OnDrawGizmosSelected()
    {
        // The red sphere shows distanceToAttack around the troll's current position.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, distanceToAttack);
    }
}
