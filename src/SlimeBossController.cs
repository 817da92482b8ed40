/*
 * Runs a slime boss fight as one coroutine-driven state machine, used both for the main boss and
 * for the two smaller bosses it splits into. StartBoss runs the entry sequence, and that starts
 * StatesLoop, which keeps picking attacks through NextState until the Health component dies. When
 * it dies, the main boss splits, waits for its two children to finish, then plays the final
 * cutscene; each child instead scatters slimes and destroys itself. Every movement goes through
 * Jump, which also tracks which side of the room the boss stands on. The two children read each
 * other's current state and side so they avoid repeating one another and landing on the same
 * point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using NaughtyAttributes;
using Scripts.Controller.MobsCollectionControllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// One component type serves both roles, chosen by mainBoss. A main boss with a filled
/// splitStateConfig spawns two instances of this same class, each with mainBoss unset and
/// leftBoss/rightBoss pointing at both children.
/// </summary>
public class SlimeBossController : IController {
    [Header("Boss Settings")]
    [SerializeField] private int easyHealth;
    [SerializeField] private int normalHealth;
    [SerializeField] private int hardHealth;
    /// <summary>
    /// Decides three things: whether NextState looks at a sibling, which jump points are used, and
    /// whether the end of StatesLoop splits or just dies.
    /// </summary>
    [SerializeField] private bool mainBoss;
    /// <summary>
    /// For a child boss, both children share the same pair of references, so a child finds its
    /// sibling by checking whether it is leftBoss.
    /// </summary>
    [SerializeField, HideIf(nameof(mainBoss))] private SlimeBossController leftBoss;
    [SerializeField,  HideIf(nameof(mainBoss))] private SlimeBossController rightBoss;

    /// <summary>
    /// The death particle transforms are mirrored together with the body in FaceLeft and FaceRight.
    /// </summary>
    [Header("Death Particles")]
    [SerializeField] private ParticleSystem[] deathParticles;
    
    [Header("States Settings")]
    [SerializeField] private SpawnStateConfig spawnStateConfig = new();
    [SerializeField] private JumpsStateConfig jumpsStateConfig = new();
    [SerializeField] private SpitStateConfig spitStateConfig = new();
    [SerializeField] private AcidRainStateConfig acidRainStateConfig = new();
    [SerializeField] private ScreamStateConfig screamStateConfig = new();
    [SerializeField] private SplitStateConfig splitStateConfig = new();
    [SerializeField] private MainDeathStateConfig mainDeathStateConfig = new();
    [SerializeField] private DeathStateConfig deathStateConfig = new();
    
    [Header("Hit Settings")] 
    [SerializeField] private HitConfig hitConfig = new();
    
    /// <summary>
    /// leftPosition and rightPosition are also the horizontal bounds that every jump target is
    /// clamped to. The 2 variants are alternate landing spots, used only by child bosses.
    /// </summary>
    [Header("Room References")]
    [SerializeField] private Transform leftPosition;
    [SerializeField] private Transform leftPosition2;
    [SerializeField] private Transform rightPosition;
    [SerializeField] private Transform rightPosition2;
    [SerializeField] private Fungus.Flowchart flowchart;

    /// <summary>
    /// Debug override: any name that parses as a State is returned by NextState on every pick. The
    /// "--NONE--" entry does not parse, so normal selection runs.
    /// </summary>
    [Header("Debug")]
    [SerializeField, Dropdown(nameof(StatesValues))] private string forceState;

    private enum State {
        Spawn,
        Jumps,
        Spit,
        AcidRain,
        Scream,
        Split,
        MainDeath,
        Death
    }

    /// <summary>
    /// Holds only Jumps, Spit, AcidRain and Scream, so random picks never yield Spawn, Split,
    /// MainDeath or Death. Each value counts how many times that attack was chosen, which keeps the
    /// attacks balanced.
    /// </summary>
    private readonly Dictionary<State, int> _stateCounter = new();
    
    private FeedbacksUtils _feedbacksUtils;

    /// <summary>
    /// _lastState is the state before the current one; Spit and AcidRain read it to decide whether
    /// they first need to jump across the room.
    /// </summary>
    private State _lastState;
    /// <summary>
    /// Starts as Spawn, the enum default, which is not a counter key, so the first pick excludes
    /// nothing for this boss. A sibling reads this value from NextState.
    /// </summary>
    private State _currentState;

    /// <summary>
    /// True while the boss stands on the left half; Jump rewrites it and it picks the far-side jump
    /// target and the spit direction.
    /// </summary>
    private bool _inLeftSide;
    
    /// <summary>
    /// Values written to "status" by the states below: -1 main-boss entry, 0 idle, 1 acid rain, 2
    /// spit, 3 jump, 4 divide or death, 5 final death.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorSpit = Animator.StringToHash("Spit");
    private static readonly int KingAnimatorTeleport = Animator.StringToHash("Teleport");


    /// <summary>
    /// The counter keys must exist before the first NextState call, which happens only after Spawn
    /// finishes.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        _feedbacksUtils = GetComponent<FeedbacksUtils>();
        
        _stateCounter.Add(State.Jumps, 0);
        _stateCounter.Add(State.Spit, 0);
        _stateCounter.Add(State.AcidRain, 0);
        _stateCounter.Add(State.Scream, 0);

        // A child's starting side comes from its role: the child set as leftBoss starts on the
        // left, and the other child on the right.
        if (!mainBoss) {
            _inLeftSide = leftBoss == this;
        }
    }

    protected override void Start() {
        base.Start();

        // All three Health values are set so the boss starts at full health under the new maximum.
        switch (GameManager.Instance._difficulty) {
            case Difficulty.Easy:
                health.InitialHealth = easyHealth;
                health.MaximumHealth = easyHealth;
                health.CurrentHealth = easyHealth;
                break;
            case Difficulty.Normal:
                health.InitialHealth = normalHealth;
                health.MaximumHealth = normalHealth;
                health.CurrentHealth = normalHealth;
                break;
            case Difficulty.Hard:
                health.InitialHealth = hardHealth;
                health.MaximumHealth = hardHealth;
                health.CurrentHealth = hardHealth;
                break;
        }
    }

    /// <summary>
    /// Starts the fight; a main boss calls this on its children from SplitState after activating
    /// them.
    /// </summary>
    [Button]
    public void StartBoss() {
        StartCoroutine(Spawn());
    }

    /// <summary>
    /// The boss stays invulnerable for the whole entrance and becomes hittable only after landing.
    /// It ends by starting StatesLoop as a separate coroutine.
    /// </summary>
    private IEnumerator Spawn()
    {
        health.Invulnerable = true;
        // Assigning OnDeath replaces any earlier handler. It stops the looping acid-rain start
        // feedbacks if the boss dies mid-rain, because AcidRainState would then never reach its
        // own StopFeedbacks.
        health.OnDeath = () => 
        {
            acidRainStateConfig.acidRainStartFeedbacks?.StopFeedbacks();
        };
            
        // The player's death now reloads the level, with entry point 4 facing right stored for the
        // active scene. MainDeathState turns the reload off again at the end.
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        GameManager.Instance.StorePointsOfEntry(SceneManager.GetActiveScene().name, 4,
            Character.FacingDirections.Right);

        if (mainBoss) {
            characterAnimator.SetInteger(AnimatorStatus, -1);
            
            spawnStateConfig.spawnSequenceFeedbacks?.PlayFeedbacks();
            
            // A fixed wait before the first jump, during the spawn feedback sequence.
            yield return new WaitForSeconds(6.778f);
            
            yield return Jump(rightPosition, spawnStateConfig.jumpForce, spawnStateConfig.jumpDuration, spawnStateConfig.jumpEase);
            FaceLeft();
        }
        else {
            // A child jumps across to the opposite side from where its role places it, then turns
            // to face back toward the centre.
            characterAnimator.SetInteger(AnimatorStatus, 0);
            
            yield return new WaitForSeconds(1f);

            if (_inLeftSide) {
                yield return Jump(rightPosition, spawnStateConfig.jumpForce, spawnStateConfig.jumpDuration, spawnStateConfig.jumpEase);
                FaceLeft();
            }
            else {
                yield return Jump(leftPosition, spawnStateConfig.jumpForce, spawnStateConfig.jumpDuration, spawnStateConfig.jumpEase);
                FaceRight();
            }
        }
        
        health.Invulnerable = false;
        
        yield return new WaitForSeconds(spawnStateConfig.timeAfter);

        // timeAfter is the pause between landing and the first attack.
        StartCoroutine(StatesLoop());
    }
    
    /// <summary>
    /// Each pass records the finished state, picks the next one and runs it to completion before
    /// checking health again. Disabling the object stops the loop without any death sequence.
    /// </summary>
    private IEnumerator StatesLoop() {
        while (health.IsAlive && isActiveAndEnabled) {
            _lastState = _currentState;
            _currentState = NextState();
            
            switch (_currentState) {
                case State.Spawn:
                    yield return Spawn();
                    break;
                case State.Jumps:
                    yield return JumpsState();
                    break;
                case State.Spit:
                    yield return SpitState();
                    break;
                case State.AcidRain:
                    yield return AcidRainState();
                    break;
                case State.Scream:
                    yield return ScreamState();
                    break;
                case State.Split:
                    yield return SplitState();
                    break;
                case State.Death:
                    yield return DeathState();
                    break;
                case State.MainDeath:
                    yield return MainDeathState();
                    break;
            }
        }

        // Reached when health is no longer alive. A main boss plays Split and then MainDeath here,
        // while a child plays Death.
        if (isActiveAndEnabled) {
            if (mainBoss) {
                _currentState = State.Split;
                yield return SplitState();

                _currentState = State.MainDeath;
                yield return MainDeathState();
            }
            else {
                _currentState = State.Death;
                yield return DeathState();
            }
        }
    }

    /// <summary>
    /// Picks the least-used attack, excluding the one just run and, for a child, the sibling's
    /// current attack. Ties are broken at random. With counts Jumps 2, Spit 1, AcidRain 1, Scream
    /// 3, current Spit and sibling AcidRain, only Jumps 2 and Scream 3 remain, so Jumps is chosen
    /// and raised to 3.
    /// </summary>
    private State NextState()
    {
        if (Enum.TryParse(forceState, out State forcedState)) return forcedState;
        
        if (mainBoss)
        {
            // At most one of the four keys is excluded here, so Min always has values to work on.
            var minState = _stateCounter.Where(p => p.Key != _currentState).Min(p => p.Value);
            var states = _stateCounter.Where(p => p.Key != _currentState && p.Value == minState).Select(p => p.Key)
                .ToArray();
            var newState = states[Random.Range(0, states.Length)];
            _stateCounter[newState]++;
            return newState;
        }
        else
        {
            // Reads the sibling's live _currentState, which may be a state it is still running.
            // Two exclusions still leave at least two of the four keys.
            var otherBossState = leftBoss == this ? rightBoss._currentState : leftBoss._currentState;

            var minState = _stateCounter.Where(p => p.Key != _currentState && p.Key != otherBossState)
                .Min(p => p.Value);

            var states = _stateCounter.Where(p =>
                    p.Key != _currentState && p.Key != otherBossState && p.Value == minState)
                .Select(p => p.Key).ToArray();

            var newState = states[Random.Range(0, states.Length)];
            _stateCounter[newState]++;
            return newState;
        }
    }

    /// <summary>
    /// Hops at the king's current position jumpsAmount times, then jumps to the far side of the
    /// room. The king jumps do not change _inLeftSide, so the final jump goes opposite the side
    /// held before this state.
    /// </summary>
    private IEnumerator JumpsState()
    {
        for (int i = 0; i < jumpsStateConfig.jumpsAmount; i++)
        {
            // The king's transform is read again on each jump, and Jump clamps the landing inside
            // the room bounds.
            yield return Jump(KingVariables._theKing.transform, jumpsStateConfig.jumpForce, jumpsStateConfig.jumpDuration, jumpsStateConfig.jumpEase);
            yield return new WaitForSeconds(jumpsStateConfig.timeBetweenJumps);
        }

        if (_inLeftSide)
        {
            yield return Jump(GetRightJumpPoint(), jumpsStateConfig.jumpForce, jumpsStateConfig.jumpDuration, jumpsStateConfig.jumpEase);
            FaceLeft();
        }
        else
        {
            yield return Jump(GetLeftJumpPoint(), jumpsStateConfig.jumpForce, jumpsStateConfig.jumpDuration, jumpsStateConfig.jumpEase);
            FaceRight();
        }

        yield return new WaitForSeconds(jumpsStateConfig.timeAfter);
    }

    /// <summary>
    /// Plays a wind-up, then fires spitAmount projectiles toward the other side. For spitAmount 3
    /// and timeBetweenSpits 0.5, it takes 1.083 + 3 × (0.5 + 0.316 + 0.2) + 0.517 = 4.648 seconds
    /// plus timeAfter, not counting the optional repositioning jump.
    /// </summary>
    private IEnumerator SpitState() {
        // Jumps and Spawn both end with a jump to a side, so the repositioning jump is skipped
        // only after them.
        if (_lastState is not (State.Jumps or State.Spawn)) {
            if (_inLeftSide) {
                yield return Jump(GetRightJumpPoint(), spitStateConfig.jumpForce, spitStateConfig.jumpDuration, spitStateConfig.jumpEase);
                FaceLeft();
            }
            else {
                yield return Jump(GetLeftJumpPoint(), spitStateConfig.jumpForce, spitStateConfig.jumpDuration, spitStateConfig.jumpEase);
                FaceRight();
            }
        }
        
        characterAnimator.SetInteger(AnimatorStatus, 2);
        
        spitStateConfig.loadSplitFeedbacks?.PlayFeedbacks();
        
        yield return new WaitForSeconds(1.083f);
        // With spitAmount 0 the loop is skipped, and the status set just above stays 2 until the
        // next state changes it.
        for (int i = 0; i < spitStateConfig.spitAmount; i++) {
            yield return new WaitForSeconds(spitStateConfig.timeBetweenSpits);
            
            characterAnimator.SetTrigger(AnimatorSpit);
            // The last spit returns the animator to idle, and the trigger above still plays.
            if (i == spitStateConfig.spitAmount - 1) {
                characterAnimator.SetInteger(AnimatorStatus, 0);
            }
            
            // The projectile appears 0.316 s after the trigger, in time with the animation.
            yield return new WaitForSeconds(0.316f);

            // A boss on the left fires the right-moving prefab with positive force; a boss on the
            // right fires the left-moving prefab with the force negated.
            if (_inLeftSide) {
                spitStateConfig.splitFeedbacks?.PlayFeedbacks();
                Instantiate(spitStateConfig.rightSpitPrefab, spitStateConfig.spitSpawn.position, Quaternion.identity)
                    .SetHorizontalForce(spitStateConfig.spitForce);
            }
            else {
                spitStateConfig.splitFeedbacks?.PlayFeedbacks();
                Instantiate(spitStateConfig.leftSpitPrefab, spitStateConfig.spitSpawn.position, Quaternion.identity)
                    .SetHorizontalForce(-spitStateConfig.spitForce);
            }
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.517f + spitStateConfig.timeAfter);
    }
    
    /// <summary>
    /// Repositions like SpitState, then spawns drops at random points between two room markers
    /// until rainDuration has passed. It ends by stopping the start feedbacks and playing the end
    /// ones.
    /// </summary>
    private IEnumerator AcidRainState() {
        if (_lastState is not (State.Jumps or State.Spawn)) {
            if (_inLeftSide) {
                yield return Jump(GetRightJumpPoint(), acidRainStateConfig.jumpForce, acidRainStateConfig.jumpDuration, acidRainStateConfig.jumpEase);
                FaceLeft();
            }
            else {
                yield return Jump(GetLeftJumpPoint(), acidRainStateConfig.jumpForce, acidRainStateConfig.jumpDuration, acidRainStateConfig.jumpEase);
                FaceRight();
            }
        }
        
        acidRainStateConfig.acidRainStartFeedbacks?.PlayFeedbacks();
        characterAnimator.SetInteger(AnimatorStatus, 1);
        yield return new WaitForSeconds(0.417f);

        // Time is measured from after the 0.417 s wind-up.
        var startTime = Time.time;
        // The check runs before each wait, so the last drop can land up to one timeBetweenDrops
        // past rainDuration. With 3 s and 0.5 s, drops fall at 0.5, 1.0 … 3.0, six in all.
        while (Time.time - startTime < acidRainStateConfig.rainDuration) {
            yield return new WaitForSeconds(acidRainStateConfig.timeBetweenDrops);
            // Random.value in [0,1] places each drop uniformly along the segment between the two
            // marker transforms.
            var position = Vector3.Lerp(acidRainStateConfig.leftPosition.position,
                acidRainStateConfig.rightPosition.position, Random.value);
            Instantiate(acidRainStateConfig.dropPrefab, position, Quaternion.identity);
        }

        acidRainStateConfig.acidRainStartFeedbacks?.StopFeedbacks();
        acidRainStateConfig.acidRainEndFeedbacks?.PlayFeedbacks();
        characterAnimator.SetInteger(AnimatorStatus, 0);

        yield return new WaitForSeconds(0.5f + acidRainStateConfig.timeAfter);
    }
    
    /// <summary>
    /// Waits a single frame and returns, so a chosen Scream ends the turn almost at once.
    /// </summary>
    private IEnumerator ScreamState() {
        yield return null;
    }

    /// <summary>
    /// Main-boss split: it jumps to splitPosition, plays the divide animation, activates and starts
    /// both children, then blocks until at most one BossSlime-tagged controller still has its
    /// Health component enabled.
    /// </summary>
    private IEnumerator SplitState()
    {
        yield return Jump(splitStateConfig.splitPosition, splitStateConfig.jumpForce, splitStateConfig.jumpDuration, splitStateConfig.jumpEase);
        FaceRight();
        
        // The divide feedbacks come from deathStateConfig even though this is the split state.
        deathStateConfig.divideFeedbacks?.PlayFeedbacks();
        characterAnimator.SetInteger(AnimatorStatus, 4);
        yield return new WaitForSeconds(1.75f);
        
        splitStateConfig.leftBoss.gameObject.SetActive(true);
        splitStateConfig.leftBoss.StartBoss();
        splitStateConfig.rightBoss.gameObject.SetActive(true);
        splitStateConfig.rightBoss.StartBoss();

        // The do-while checks the count a second time after 0.1 s, so a brief dip to one or fewer
        // does not end the wait early. Children disable their Health in DeathState, and that is
        // what lowers the count.
        do
        {
            while (GameObject.FindGameObjectsWithTag("BossSlime").Select(go => go.GetComponent<SlimeBossController>()).Count(bs => bs.health.enabled) > 1)
            {
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.1f);
        } while (GameObject.FindGameObjectsWithTag("BossSlime").Select(go => go.GetComponent<SlimeBossController>()).Count(bs => bs.health.enabled) > 1);
    }

    /// <summary>
    /// Final sequence after both children are down. It records the boss defeat and kill, freezes
    /// the king, teleports him to kingPosition, and kills the leftover BossSlimeEnemy objects one
    /// every 0.1 s. It then plays long timed king animations and finally hands control to the
    /// Fungus flowchart block "After".
    /// </summary>
    private IEnumerator MainDeathState()
    {
        ProgressController.Progress.saveBossDefeated(1);

        MobsCollectionController.MobsCollection.RegisterEnemyKill("HR.SlimeQueen");

        // Only the local x is zeroed, which centres the boss horizontally within its parent and
        // keeps its height.
        var pos = transform.localPosition;
        pos.x = 0;
        transform.localPosition = pos;
        
        mainDeathStateConfig.finalDeathFeedbacks?.PlayFeedbacks();
        _feedbacksUtils.FreezeKing();

        yield return new WaitForSeconds(1f);

        // The teleport flag is held for two 0.11 s waits, and the king is moved between them,
        // while the animation is in progress.
        KingVariables._kingAnimator.SetBool(KingAnimatorTeleport, true);
        yield return new WaitForSeconds(0.11f);
        KingVariables._theKing.transform.position = mainDeathStateConfig.kingPosition.position;
        KingVariables._Character.Face(Character.FacingDirections.Right);
        yield return new WaitForSeconds(0.11f);
        KingVariables._kingAnimator.SetBool(KingAnimatorTeleport, false);
        
        // Each enemy is killed after its own 0.1 s delay, so n enemies add n × 0.1 s before the
        // death animation starts.
        foreach (var slime in GameObject.FindGameObjectsWithTag("BossSlimeEnemy"))
        {
            yield return new WaitForSeconds(0.1f);
            slime.GetComponent<Health>().Kill();
        }
        
        characterAnimator.SetInteger(AnimatorStatus, 5);
        yield return new WaitForSeconds(11.5f);
        
        // Hide and PowerUp are each set true and then false after a fixed wait, so both play only
        // once.
        KingVariables._kingAnimator.SetBool("Hide", true);
        yield return new WaitForSeconds(4.75f);
        KingVariables._kingAnimator.SetBool("Hide", false);

        yield return null;
            
        mainDeathStateConfig.kingPowerUpFeedbacks?.PlayFeedbacks();
        KingVariables._kingAnimator.SetBool("PowerUp", true);
        yield return new WaitForSeconds(6.333f);
        KingVariables._kingAnimator.SetBool("PowerUp", false);
        
        yield return new WaitForSeconds(1f);
        // Undoes the reload set in Spawn, before the flowchart continues the scene.
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        flowchart.ExecuteBlock("After");
    }
    
    /// <summary>
    /// Child death: it plays status 4, spawns a pair of slimes three times one second apart,
    /// disables Health so the main boss's SplitState can move on, and destroys the object a second
    /// later.
    /// </summary>
    private IEnumerator DeathState() {
        characterAnimator.SetInteger(AnimatorStatus, 4);

        yield return new WaitForSeconds(1f);
        
        SpawnSlimesOnDeath();

        yield return new WaitForSeconds(1f);

        SpawnSlimesOnDeath();

        yield return new WaitForSeconds(1f);

        SpawnSlimesOnDeath();

        // Disabling rather than destroying lets the wait in SplitState see the change at once,
        // while the object lingers for one more second.
        health.enabled = false;
        
        yield return new WaitForSeconds(1f);

        Destroy(gameObject);
    }

    /// <summary>
    /// Wind-up, a tweened arc toward the target, then landing. The non-tween waits add 0.21 + 0.125
    /// + 0.5 = 0.835 s to the tween duration. Only the x of the target is used; the boss keeps its
    /// own height.
    /// </summary>
    private IEnumerator Jump(Transform to, float force, float duration, Ease ease) {
        var toRight = transform.position.x < to.position.x;
        // Jumps aimed at the king do not change the side, so the side only reflects the fixed room
        // points.
        if (KingVariables._theKing.transform != to) _inLeftSide = !toRight;
        
        if (toRight) 
            FaceRight();
        else 
            FaceLeft();
        
        characterAnimator.SetInteger(AnimatorStatus, 3);
        yield return new WaitForSeconds(0.21f);

        // Facing is computed again after the wind-up because the target, such as the king, may
        // have moved meanwhile.
        toRight = transform.position.x < to.position.x;
        if (toRight) 
            FaceRight();
        else 
            FaceLeft();
        
        yield return new WaitForSeconds(0.125f);
        var target = transform.position;
        // The clamp keeps a landing between leftPosition and rightPosition. A king standing at x
        // 20 with bounds −8..8 gives a landing at x 8.
        target.x = Mathf.Clamp(to.position.x, leftPosition.position.x, rightPosition.position.x);

        jumpsStateConfig.startJumpFeedbacks?.PlayFeedbacks();
        
        // The arc and a ±98° roll run together for the same duration and ease. The roll leans
        // toward the direction of travel and is reset to identity after landing.
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOJump(target, force, 1, duration).SetEase(ease));

        // The side used here was computed before the wind-up wait, so a moving target can make the
        // roll and the facing disagree.
        if (toRight) 
            sequence.Join(transform.DORotate(new Vector3(0, 0, -98), duration).SetEase(ease));
        else 
            sequence.Join(transform.DORotate(new Vector3(0, 0, 98), duration).SetEase(ease));

        yield return sequence.WaitForCompletion();
        
        jumpsStateConfig.startJumpFeedbacks?.StopFeedbacks();
        jumpsStateConfig.onGroundFeedbacks?.PlayFeedbacks();
        
        transform.rotation = Quaternion.identity;
        characterAnimator.SetInteger(AnimatorStatus, 0);

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// A child picks leftPosition2 when its sibling is already on the left, and leftPosition
    /// otherwise, so the two children land on separate points.
    /// </summary>
    private Transform GetLeftJumpPoint()
    {
        if (mainBoss) return leftPosition;
        return (leftBoss == this ? rightBoss : leftBoss)._inLeftSide ? leftPosition2 : leftPosition;
    }

    /// <summary>
    /// Mirror of GetLeftJumpPoint: a sibling on the right means this child lands on rightPosition2.
    /// </summary>
    private Transform GetRightJumpPoint()
    {
        if (mainBoss) return rightPosition;
        return (leftBoss == this ? rightBoss : leftBoss)._inLeftSide ? rightPosition : rightPosition2;
    }
    
    /// <summary>
    /// Using the absolute value makes repeated calls harmless, since the scale is set rather than
    /// toggled.
    /// </summary>
    public void FaceRight()
    {
        var scale = enemyBody.transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        enemyBody.transform.localScale = scale;

        // The death particles are flipped together with the body so their effects match the
        // facing.
        foreach (var deathParticle in deathParticles)
        {
            var particle = deathParticle.transform;
            scale = particle.localScale;
            scale.x = Mathf.Abs(scale.x);
            particle.localScale = scale;
        }
    }
    
    public void FaceLeft()
    {
        var scale = enemyBody.transform.localScale;
        scale.x = -Mathf.Abs(scale.x);
        enemyBody.transform.localScale = scale;
        foreach (var deathParticle in deathParticles)
        {
            var particle = deathParticle.transform;
            scale = particle.localScale;
            scale.x = -Mathf.Abs(scale.x);
            particle.localScale = scale;
        }
    }

    /// <summary>
    /// On every hit after the base handling, it may throw a small slime. The side of the boss
    /// relative to the king chooses the left or right prefab.
    /// </summary>
    protected override void OnEnemyHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration) 
    {
        base.OnEnemyHitDamage(receiver, instigator, damage, flickerDuration, invincibilityDuration);
        
        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            // Random.Range(0, 100) returns 0–99, so the roll is 1–100 and chanceDropEnemy is a
            // percent: 25 gives 25%, 0 never drops and 100 always drops.
            if (Random.Range(0, 100) + 1 <= hitConfig.chanceDropEnemy)
            {
                hitConfig.AppearSlimeFeedbacks?.PlayFeedbacks();

                // The integer range 0–9 plus one gives a bonus of 1–10, added to both axes of the
                // throw.
                var randomForce = Random.Range(0, 10) + 1;
                var slime = Instantiate(hitConfig.slimeToLeft, transform.position, Quaternion.identity);
                StartCoroutine(SetForceToSlimesLeft(slime, randomForce));
            }
        }
        else if (Random.Range(0, 100) + 1 <= hitConfig.chanceDropEnemy)
        {
            hitConfig.AppearSlimeFeedbacks?.PlayFeedbacks();
            
            var randomForce = Random.Range(0, 10) + 1;
            var slime = Instantiate(hitConfig.slimeToRight, transform.position, Quaternion.identity);
            StartCoroutine(SetForceToSlimesRight(slime, randomForce));
        }
    }

    /// <summary>
    /// Waits one frame after instantiation, then sets rather than adds the forces, so they replace
    /// the spawned controller's force.
    /// </summary>
    private IEnumerator SetForceToSlimesLeft(CorgiController controller, int randomForce) 
    {
        yield return null;
        controller.SetVerticalForce(hitConfig.spawnVerticalForce + randomForce);
        // The same random bonus is added to both axes, so a leftward throw is pushed further left;
        // e.g. base 8 and bonus 3 gives -11.
        controller.SetHorizontalForce(-(hitConfig.spawnHorizontalForce + randomForce));
    }
    
    /// <summary>
    /// Same as the left variant with a positive horizontal force. Vertical 5 with bonus 4 gives 9
    /// upward and, for a horizontal base of 6, 10 to the right.
    /// </summary>
    private IEnumerator SetForceToSlimesRight(CorgiController controller, int randomForce) 
    {
        yield return null;
        controller.SetVerticalForce(hitConfig.spawnVerticalForce + randomForce);
        controller.SetHorizontalForce(hitConfig.spawnHorizontalForce + randomForce);
    }
    
    /// <summary>
    /// Spawns one left-moving and one right-moving slime with the same random bonus, so each pair
    /// flies out symmetrically. Unlike the hit spawns, the forces here are added at once.
    /// </summary>
    private void SpawnSlimesOnDeath() {
        var randomForce = Random.Range(0, 10) + 1;
        var left = Instantiate(deathStateConfig.slimeToLeft, transform.position, Quaternion.identity);
        left.AddVerticalForce(deathStateConfig.spawnVerticalForce + randomForce);
        left.AddHorizontalForce(-(deathStateConfig.spawnHorizontalForce + randomForce));

        var right = Instantiate(deathStateConfig.slimeToRight, transform.position, Quaternion.identity);
        right.AddVerticalForce(deathStateConfig.spawnVerticalForce + randomForce);
        right.AddHorizontalForce(deathStateConfig.spawnHorizontalForce + randomForce);
    }

    /// <summary>
    /// Supplies the debug dropdown for forceState; the first entry is a label that does not parse
    /// as a State.
    /// </summary>
    private List<string> StatesValues() {
        var list = Enum.GetNames(typeof(State)).ToList();
        list.Insert(0, "--NONE--");
        return list;
    }

    /// <summary>
    /// Settings for the entrance jump; timeAfter is the pause before the first attack.
    /// </summary>
    [Serializable]
    public class SpawnStateConfig {
        [Header("Settings")]
        public Ease jumpEase;
        public float jumpForce;
        public float jumpDuration;
        public float timeAfter;
        
        public MoreMountains.Feedbacks.MMFeedbacks spawnSequenceFeedbacks;
    }
    
    /// <summary>
    /// Settings for JumpsState; the two feedbacks are also used by every Jump call, whichever state
    /// calls it.
    /// </summary>
    [Serializable]
    public class JumpsStateConfig {
        [Header("Settings")]
        public Ease jumpEase;
        public float jumpForce;
        public float jumpDuration;
        
        public int jumpsAmount;
        public float timeBetweenJumps;

        public float timeAfter;
        
        public MoreMountains.Feedbacks.MMFeedbacks startJumpFeedbacks;
        public MoreMountains.Feedbacks.MMFeedbacks onGroundFeedbacks;
    }

    /// <summary>
    /// Settings for SpitState; spitSpawn is where projectiles appear, and spitForce is negated for
    /// the left-moving prefab.
    /// </summary>
    [Serializable]
    public class SpitStateConfig {
        [Header("Settings")]
        public Ease jumpEase;
        public float jumpForce;
        public float jumpDuration;
        
        public int spitAmount;
        public float spitForce;
        public float timeBetweenSpits;
        public float timeAfter;
        
        public MoreMountains.Feedbacks.MMFeedbacks loadSplitFeedbacks;
        public MoreMountains.Feedbacks.MMFeedbacks splitFeedbacks;
        
        [Header("Prefabs")]
        public CorgiController rightSpitPrefab;
        public CorgiController leftSpitPrefab;
        
        [Header("References")]
        public Transform spitSpawn;
    }
    
     /// <summary>
     /// Settings for AcidRainState; leftPosition and rightPosition here are the ends of the drop
     /// line, separate from the room bounds.
     /// </summary>
     [Serializable]
    public class AcidRainStateConfig {
         [Header("Settings")]
         public Ease jumpEase;
         public float jumpForce;
         public float jumpDuration;
         
         public float rainDuration;
         public float timeBetweenDrops;

         public float timeAfter;
         
         public MoreMountains.Feedbacks.MMFeedbacks acidRainStartFeedbacks;
         public MoreMountains.Feedbacks.MMFeedbacks acidRainEndFeedbacks;
         
         [Header("Prefabs")]
         public GameObject dropPrefab;
         
         [Header("References")]
         public Transform leftPosition;
         public Transform rightPosition;
    }
    
     [Serializable]
    public class ScreamStateConfig { }
     
    /// <summary>
    /// The children to activate and the point the main boss jumps to before dividing.
    /// </summary>
    [Serializable]
    public class SplitStateConfig {
        [Header("Settings")]
        public Ease jumpEase;
        public float jumpForce;
        public float jumpDuration;
        
        [Header("References")]
        public SlimeBossController leftBoss;
        public SlimeBossController rightBoss;
        
        public Transform splitPosition;
    }
    
    /// <summary>
    /// The king's teleport destination and the two feedbacks played in MainDeathState.
    /// </summary>
    [Serializable]
    public class MainDeathStateConfig {
        [Header("References")]
        public Transform kingPosition;
        public MoreMountains.Feedbacks.MMFeedbacks finalDeathFeedbacks;
        public MoreMountains.Feedbacks.MMFeedbacks kingPowerUpFeedbacks;
    }
    
    /// <summary>
    /// Force and prefabs for SpawnSlimesOnDeath, plus the divide feedbacks that SplitState plays.
    /// </summary>
    [Serializable]
    public class DeathStateConfig {
        [Header("Settings")]
         public float spawnHorizontalForce;
         [Header("Settings")]
         public float spawnVerticalForce;
         
         [Header("Settings")]
         public int chanceDropEnemy;
         
         [Header("Prefabs")]
         public CorgiController slimeToLeft;
         public CorgiController slimeToRight;

         [Header("Feedbacks")] 
         public MoreMountains.Feedbacks.MMFeedbacks divideFeedbacks;
    }

    /// <summary>
    /// Force, drop chance and prefabs for the slimes thrown on hit in OnEnemyHitDamage.
    /// </summary>
    [Serializable]
    public class HitConfig
    {
        [Header("Settings")]
        public float spawnHorizontalForce;
        [Header("Settings")]
        public float spawnVerticalForce;
         
        [Header("Settings")]
        public int chanceDropEnemy;
         
        [Header("Prefabs")]
        public CorgiController slimeToLeft;
        public CorgiController slimeToRight;
        
        public MoreMountains.Feedbacks.MMFeedbacks AppearSlimeFeedbacks;
    }
}
