/*
 * Runs a boss fight as a set of Unity coroutines that share a small set of fields. Start sets the
 * boss's Health from the difficulty, waits for Play or UnPause, plays the intro and the spawn
 * sequence, and then starts StatesLoop. That loop lets the two minions attack separately until
 * each reaches the phase's join count, fuses them, and runs randomly chosen Green, Purple or Blue
 * attacks until the disjoin count, then splits them. Health callbacks break the fused form, open a
 * Vulnerable window once both minions are dead, and move to the next phase or to total death when
 * the boss's health runs out. Those callbacks stop and restart the loop through _loopCoroutine,
 * _paused, _currentState and _currentPhaseIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.MMInterface;
using MoreMountains.Tools;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class UnderseaBossController : MonoBehaviour
{
    /// <summary>
    /// One entry per phase, read through _currentPhaseIndex. NextPhase steps forward, and
    /// OnHitDamage calls TotalDeath instead once the last entry has been used up.
    /// </summary>
    [SerializeField] private PhaseConfig[] phasesConfig;

    /// <summary>
    /// Start copies one of these three values into the boss Health's initial, maximum and current
    /// health. NextPhase refills to InitialHealth, so each phase gets a full bar of this size.
    /// </summary>
    [SerializeField]
    private int easyHealth;

    [SerializeField]
    private int normalHealth;

    [SerializeField]
    private int hardHealth;

    #region Animator params

    /// <summary>
    /// Parameter names are hashed once and shared by every instance. The status and room status
    /// integers are set to 4 before the v2 intro, 0 when idle, 1 while joining, 2 while vulnerable
    /// and 3 on total death.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorRoomStatus = Animator.StringToHash("roomstatus");
    private static readonly int AnimatorAIDamage = Animator.StringToHash("aiDamage");
    private static readonly int AnimatorMinion1Status = Animator.StringToHash("Minion1status");
    private static readonly int AnimatorMinion2Status = Animator.StringToHash("Minion2status");
    private static readonly int AnimatorFusionHealth = Animator.StringToHash("FusionHealth");
    private static readonly int AnimatorFusionBreakR = Animator.StringToHash("FusionBreakR");
    private static readonly int AnimatorFusionBreakL = Animator.StringToHash("FusionBreakL");
    private static readonly int AnimatorFusionEndR = Animator.StringToHash("FusionEndR");
    private static readonly int AnimatorFusionEndL = Animator.StringToHash("FusionEndL");
    private static readonly int AnimatorRicoImpact = Animator.StringToHash("RicoImpact");
    private static readonly int AnimatorWaveFire = Animator.StringToHash("WaveFire");
    private static readonly int AnimatorStartDialog = Animator.StringToHash("StartDialog");
    private static readonly int AnimatorSpeed = Animator.StringToHash("speed");

    #endregion

    /// <summary>
    /// The fused body's position as recorded in Start. PurpleState moves the fused body back here,
    /// and DisjoinMinionsCoroutine resets it here.
    /// </summary>
    private Vector2 _minionsInitPosition;
    /// <summary>
    /// A one-slot buffer for GetContacts. Only the first contact is ever read, and reusing the
    /// array avoids an allocation on every physics step.
    /// </summary>
    private readonly ContactPoint2D[] _contacts = new ContactPoint2D[1];
    private Collider2D _collider;
    private Animator _animator;
    private Health _health;
    private Collider2D _minionsCollider;
    private Collider2D _minionsHealthCollider;
    private Health _minionsJoinedHealth;
    private Health _leftMinionHealth;
    private Health _rightMinionHealth;
    /// <summary>
    /// Starts at 0 and only rises, in NextPhase, except when the debug forcePhase sets it directly.
    /// </summary>
    private int _currentPhaseIndex;
    private PhaseConfig _currentPhase;

    /// <summary>
    /// Counts how often each attack has been picked. NextState only picks from the least-used
    /// candidates, which spreads the attacks out. The shown code never resets the counts, so they
    /// carry across joins and phases.
    /// </summary>
    private readonly Dictionary<State, int> _attackStates = new Dictionary<State, int>
    {
        {State.Green, 0},
        {State.Purple, 0},
        {State.Blue, 0}
    };

    //States
    private State _currentState;
    /// <summary>
    /// Null means no StatesLoop is running. The death handlers null it when they stop the loop and
    /// start a new one only if it is still null.
    /// </summary>
    private Coroutine _loopCoroutine;
    /// <summary>
    /// Shared gate: Start, PauseState and the loop's waits block while it is true. While it is
    /// true, NextState returns Pause without counting an attack.
    /// </summary>
    private bool _paused;
    /// <summary>
    /// The number of attacks picked during the current fused stretch. It is reset to 0 right after
    /// each join and compared with attackToDisjoin.
    /// </summary>
    private int _attacksCounter;

    public PhaseConfig CurrentPhase => _currentPhase;
    public State CurrentState => _currentState;

    /// <summary>
    /// Counts the phases still ahead at full health plus the current phase's bar, on a scale of
    /// four phases. Example: InitialHealth 100, phase index 1 and current health 40 give (3 - 1) *
    /// 100 + 40 = 240 out of a TotalHealth of 400.
    /// </summary>
    public int CurrentHealth => (3 - _currentPhaseIndex) * _health.InitialHealth + _health.CurrentHealth;

    public int TotalHealth => 4 * _health.InitialHealth;

    /// <summary>
    /// In v2 mode these flags record whether a laser or aim-shoot instance exists right now, so
    /// that each one is created only once and destroyed only if it is present.
    /// </summary>
    private bool _vLaserActivated, _hLaserActivated, _aimshootActivated;
    private LaserCentinelV2 _horzLaser, _vertLaser;
    private AimShootController _aimShoot;
    [Header("Death"), SerializeField] private float timeToDisableAlarmOnDeath;
    [Header("All Phases Prefabs"), SerializeField] private Transform damageTrailPrefab;
    /// <summary>
    /// Maps each arena enemy to the beam drawn from the fused body to it. OnEnemySpawn skips keys
    /// it already holds, and OnEnemyDeath removes them.
    /// </summary>
    private readonly Dictionary<Health, UnderseaBossEnemyBeam> _enemyBeams = new Dictionary<Health, UnderseaBossEnemyBeam>();
    /// <summary>
    /// Set one second into VulnerableState. It is cleared when that state ends or on total death,
    /// and its null check keeps cleanup from running twice.
    /// </summary>
    private GameObject _vulnerableLaser;

    [SerializeField]
    private LaserCentinelV2 horizontalLaser;

    [SerializeField] private LaserCentinelV2 verticalLaser;
    [SerializeField] private AimShootController aimShoot;

    [Header("All Phases References"), SerializeField]
    private UnderseaBossMinionController leftMinion;

    [SerializeField] private UnderseaBossMinionController rightMinion;
    [SerializeField] private Rigidbody2D minionsJoined;
    [SerializeField] private Transform lightIKTarget;
    [SerializeField] private Transform[] aimShootSpawnPoints;

    [Header("Feedbacks"), SerializeField] private MMFeedbacks dialogSpawnFeedbacks;
    [SerializeField] private MMFeedbacks spawnFeedbacks;
    [SerializeField] private MMFeedbacks idleToAlertRoomFeedbacks;
    [SerializeField] private MMFeedbacks returnToIdelFeedbacks;
    [SerializeField] private float returnToIdelFeedbacksTime = 1f;
    [SerializeField] private MMFeedbacks alertToIdleRoomFeedbacks;
    [SerializeField] private MMFeedbacks idleToBoostRoomFeedbacks;
    [SerializeField] private MMFeedbacks boostToIdleRoomFeedbacks;
    [SerializeField] private MMFeedbacks totalDeathFeedbacks;

    [Header("Common References"), SerializeField]
    private Transform roomCenter;

    [SerializeField] private Transform topLeftCorner;
    [SerializeField] private Transform topRightCorner;
    [SerializeField] private Transform botLeftCorner;
    [SerializeField] private Transform botRightCorner;
    [SerializeField] private Transform horzLaserSpawnPosition;
    [SerializeField] private Transform vertLaserSpawnPosition;
    /// <summary>
    /// Switches to the alternate intro, adds the lasers and the aim shoot, and changes the defeat
    /// id saved on total death.
    /// </summary>
    [SerializeField] private bool v2Mode;

    #region debug
    /// <summary>
    /// When this string parses as a State, NextState always returns that state and loads the phase
    /// named by forcePhase.
    /// </summary>
    [Header("Debug"), SerializeField, Dropdown("StatesValues")]
    private string forceState;

    [SerializeField, Dropdown("PhasesValues"), ShowIf("ValidState")]
    private string forcePhase;

    private List<string> StatesValues()
    {
        // The list starts with "--NONE--", which does not parse as a State, so choosing it turns
        // forcing off.
        var keys = Enum.GetNames(typeof(State)).ToList();
        keys.Insert(0, "--NONE--");
        return keys;
    }

    /// <summary>
    /// Produces the strings "0" to "n-1", one for each phase config, so int.Parse in NextState gets
    /// a valid index.
    /// </summary>
    private List<string> PhasesValues() => phasesConfig.Select((config, i) => i.ToString()).ToList();

    /// <summary>
    /// Shows the phase dropdown only while forceState names a real state.
    /// </summary>
    private bool ValidState() => Enum.TryParse(forceState, out State _);
    #endregion
    
    /// <summary>
    /// Caches components before the minions are hidden, so their Health components are found while
    /// the minion objects are still active. SpawnState turns the minions back on.
    /// </summary>
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
        _animator = GetComponentInParent<Animator>();
        _health = GetComponent<Health>();
        _minionsCollider = minionsJoined.GetComponent<Collider2D>();
        _minionsJoinedHealth = minionsJoined.GetComponentInChildren<Health>();
        _minionsHealthCollider = _minionsJoinedHealth.GetComponent<Collider2D>();
        _leftMinionHealth = leftMinion.GetComponent<Health>();
        _rightMinionHealth = rightMinion.GetComponent<Health>();

        leftMinion.gameObject.SetActive(false);
        rightMinion.gameObject.SetActive(false);
    }

    /// <summary>
    /// Start runs as a coroutine, so the whole intro can wait on _paused and on timers.
    /// </summary>
    private IEnumerator Start()
    {
        // There is no default case, so any other difficulty keeps whatever health the Health
        // component was set up with.
        switch (GameManager.Instance._difficulty)
        {
            case Difficulty.Easy:
                _health.InitialHealth = easyHealth;
                _health.MaximumHealth = easyHealth;
                _health.CurrentHealth = easyHealth;
                break;
            case Difficulty.Normal:
                _health.InitialHealth = normalHealth;
                _health.MaximumHealth = normalHealth;
                _health.CurrentHealth = normalHealth;
                break;
            case Difficulty.Hard:
                _health.InitialHealth = hardHealth;
                _health.MaximumHealth = hardHealth;
                _health.CurrentHealth = hardHealth;
                break;
        }

        // The boss's own collider stays off until VulnerableState. The fused body's colliders stay
        // off until JoinMinionsCoroutine finishes the join.
        _collider.enabled = false;
        _health.OnHitDamage += OnHitDamage;
        _minionsCollider.enabled = false;
        _minionsHealthCollider.enabled = false;
        _minionsJoinedHealth.OnHitDamage += OnMinionsHitDamage;
        _minionsJoinedHealth.OnDeath += OnMinionsDeath;
        _leftMinionHealth.OnDeath += OnLeftMinionDeath;
        _rightMinionHealth.OnDeath += OnRightMinionDeath;

        // Recorded before anything moves, so this is where the fused body rests at the start of
        // the fight.
        _minionsInitPosition = minionsJoined.position;
        if(v2Mode){
        _animator.SetInteger(AnimatorStatus, 4);
        _animator.SetInteger(AnimatorRoomStatus, 4);
        }

        // Set before the first wait, so OnHitDamage and the other handlers already have a phase if
        // they fire during the intro.
        _currentPhase = phasesConfig[_currentPhaseIndex];
        // Blocks until someone outside calls Play or UnPause.
        _paused = true;
        yield return new WaitWhile(() => _paused);

        if (!v2Mode)
        {
            // Without v2 mode, the dialog starts and a second Play or UnPause is needed to move
            // on.
            _paused = true;
            _currentState = State.Dialog;
            dialogSpawnFeedbacks?.PlayFeedbacks();
            _animator.SetTrigger(AnimatorStartDialog);

            yield return new WaitWhile(() => _paused);
        }
        else
        {
            // In v2 mode there is no dialog: the animator goes back to 0, there is a fixed 2.5 s
            // wait, and then the player is unfrozen.
            _animator.SetInteger(AnimatorStatus, 0);
            _animator.SetInteger(AnimatorRoomStatus, 0);
            yield return new WaitForSeconds(2.5f);
            FreezeKingScript.UnFreezeKingStatic();
        }

        _currentState = State.Spawn;
        // Runs the full 9.5 s spawn before the loop starts. Update skips the light target while
        // the state is Spawn.
        yield return StartCoroutine(SpawnState());

        // The PauseState started here only waits while _paused is true. StatesLoop sets Pause
        // again itself, and the v2 flags keep the repeated PlayMinions call from making a second
        // laser.
        Pause();
        _currentState = State.Pause;
        StartCoroutine(PauseState());
        PlayMinions();
        _loopCoroutine = StartCoroutine(StatesLoop());
        
    }

    private void Update()
    {
        if (_currentState == State.Spawn) return;
        // Points the light's IK target at the player on every frame outside the Spawn state.
        lightIKTarget.position = KingVariables._theKing.transform.position;
    }

    /// <summary>
    /// Runs one cycle per pass: separate minion attacks, join, a fused stretch of attack states,
    /// and disjoin. It only leaves the loop when the component is disabled or the boss is dead. The
    /// death handlers stop it and start a new one.
    /// </summary>
    private IEnumerator StatesLoop()
    {
        Pause();
        _currentState = State.Pause;

        while (true)
        {
            var repeatJoint = false;
            PlayMinions();

            // Holds until neither minion is dead or reviving and each has made at least
            // attackToJoin attacks on its own.
            yield return new WaitUntil(() => leftMinion.CurrentState != UnderseaBossMinionController.State.Death &&
                                             leftMinion.CurrentState != UnderseaBossMinionController.State.Revive &&
                                             rightMinion.CurrentState != UnderseaBossMinionController.State.Death &&
                                             rightMinion.CurrentState != UnderseaBossMinionController.State.Revive &&
                                             leftMinion.AttacksCounter >= _currentPhase.joinConfig.attackToJoin &&
                                             rightMinion.AttacksCounter >= _currentPhase.joinConfig.attackToJoin);

            // Paused minions may still finish the action they are doing. The wait ends when both
            // have stopped, or early if either one dies.
            PauseMinions();
            yield return new WaitWhile(() => (leftMinion.Playing || rightMinion.Playing) &&
                                             leftMinion.CurrentState != UnderseaBossMinionController.State.Death &&
                                             rightMinion.CurrentState != UnderseaBossMinionController.State.Death);

            // A death during that wait cancels the join. Both counters drop to one below the
            // threshold, so each minion must make one more attack before the next try. With
            // attackToJoin 3, both counters become 2.
            if (leftMinion.CurrentState == UnderseaBossMinionController.State.Death ||
                rightMinion.CurrentState == UnderseaBossMinionController.State.Death)
            {
                leftMinion.AttacksCounter = _currentPhase.joinConfig.attackToJoin - 1;
                rightMinion.AttacksCounter = _currentPhase.joinConfig.attackToJoin - 1;
                repeatJoint = true;
            }

            if (repeatJoint) continue;
            JoinMinions();
            // In v2 mode the lasers are removed while the minions are fused. PlayMinions creates
            // them again after the split.
            if(v2Mode){
            if(_hLaserActivated){
                _horzLaser.DestroyObject();
                _hLaserActivated = false;
            }
            if(_vLaserActivated){
                _vertLaser.DestroyObject();
                _vLaserActivated = false;
            }    
            }
            yield return new WaitUntil(() => leftMinion.Joined && rightMinion.Joined);
            // The counter is reset before each fused stretch. Play clears _paused so that
            // NextState picks attacks instead of returning Pause.
            _attacksCounter = 0;
            Play();

            // Always runs at least one state. The counter only rises for picked attacks, so
            // neither a Pause result nor a forced debug state brings the stretch closer to
            // attackToDisjoin.
            do
            {
                _currentState = NextState();

                switch (_currentState)
                {
                    case State.Spawn:
                        yield return SpawnState();
                        break;
                    case State.Green:
                        yield return GreenState();
                        break;
                    case State.Purple:
                        yield return PurpleState();
                        break;
                    case State.Blue:
                        yield return BlueState();
                        break;
                    case State.Vulnerable:
                        yield return VulnerableState();
                        break;
                    case State.Pause:
                        yield return PauseState();
                        break;
                    case State.Death:
                        yield return DeathState();
                        break;
                    case State.TotalDeath:
                        yield return TotalDeathState();
                        break;
                    default:
                        // Dialog and any unknown value end up here. NextState never returns Dialog
                        // unless it is forced.
                        throw new ArgumentOutOfRangeException();
                }
            } while (_attacksCounter < _currentPhase.joinConfig.attackToDisjoin);

            // Once the count is reached, the minions split. The loop waits until both report they
            // are no longer joined before it checks whether to continue.
            Pause();
            _currentState = State.Pause;
            StartCoroutine(PauseState());

            DisjoinMinions();
            yield return new WaitWhile(() => leftMinion.Joined || rightMinion.Joined);

            if (!isActiveAndEnabled || !_health.IsAlive) break;
        }
    }

    /// <summary>
    /// Returns the next fused attack and counts it. Green, the healing attack, can only be picked
    /// while the boss is below full health. The state that just ran is excluded, so the same attack
    /// never runs twice in a row.
    /// </summary>
    private State NextState()
    {
        //Debug
        if (Enum.TryParse(forceState, out State forcedState))
        {
            _currentPhaseIndex = int.Parse(forcePhase);
            _currentPhase = phasesConfig[_currentPhaseIndex];
            return forcedState;
        }
        
        // Nothing is counted or picked while paused, so the loop just waits in PauseState.
        if (_paused) return State.Pause;
        _attacksCounter++;
        _currentPhase = phasesConfig[_currentPhaseIndex];
        State[] states;
        
        // Damaged case. Example: counts Green 1, Purple 2, Blue 1, last state Blue. Excluding Blue
        // leaves Green 1 and Purple 2, the minimum is 1, so Green is the only candidate and its
        // count becomes 2.
        if (_health.CurrentHealth < _health.InitialHealth)
        {
            var minState = _attackStates.Where(p => p.Key != _currentState).Min(p => p.Value);
            states = _attackStates.Where(pair => pair.Key != _currentState && pair.Value == minState)
                .Select(pair => pair.Key).ToArray();
        }
        else
        {
            // Full-health case: only Purple and Blue take part. If the last state was Purple, Blue
            // is the only candidate. After a Green or a Pause, both can be picked.
            var minState = _attackStates.Where(p => p.Key != _currentState && p.Key != State.Green)
                .Min(p => p.Value);
            states = _attackStates
                .Where(pair => pair.Key != _currentState && pair.Key != State.Green && pair.Value == minState)
                .Select(pair => pair.Key).ToArray();
        }

        // Random.Range with int bounds excludes the upper bound, so each candidate has an equal
        // chance. At least one candidate always remains after excluding at most two states.
        var currentState = states[Random.Range(0, states.Length)];
        _attackStates[currentState]++;

        return currentState;
    }

    /// <summary>
    /// Sets the level's death-reload and dark-portal flags for the fight. TotalDeathState restores
    /// them. The minions only appear after the fixed 9.5 s intro.
    /// </summary>
    private IEnumerator SpawnState()
    {
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        spawnFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorStatus, 0);
        _animator.SetInteger(AnimatorRoomStatus, 0);

        yield return new WaitForSeconds(9.5f);
        leftMinion.gameObject.SetActive(true);
        rightMinion.gameObject.SetActive(true);
    }

    /// <summary>
    /// Healing attack. The fused body runs from the player while the arena spawns enemies, each
    /// tied to it by a beam. If the cast timer runs out before the arena reports Ended, the boss
    /// heals by the share of enemies that survived.
    /// </summary>
    private IEnumerator GreenState()
    {
        if(v2Mode){
        if(_aimShoot != null && _aimshootActivated){
            _aimShoot.DestroyObject();
            _aimshootActivated = false;
        }
        if(_hLaserActivated){
            _horzLaser.DestroyObject();
            _hLaserActivated = false;
        }
        if(_vLaserActivated){
            _vertLaser.DestroyObject();
            _vLaserActivated = false;
        }
        }
        _animator.SetInteger(AnimatorMinion1Status, 1);
        _animator.SetInteger(AnimatorMinion2Status, 1);
        // The 0.8 s move, the 0.75 s wait and one physics step give the move time to finish before
        // the flee animation starts.
        minionsJoined.transform.DOMove(_currentPhase.greenStateConfig.minionsPosition.position, 0.8f)
            .SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.75f);
        yield return new WaitForFixedUpdate();
        _animator.SetInteger(AnimatorMinion1Status, 2);
        _animator.SetInteger(AnimatorMinion2Status, 2);
        _currentPhase.greenStateConfig.startRunAwayFeedbacks?.PlayFeedbacks();

        _enemyBeams.Clear();
        // Subtracting a delegate from itself leaves it null. That drops every earlier subscriber,
        // including this controller's handlers from an earlier Green state, before these two are
        // added once.
        _currentPhase.greenStateConfig.arenaSystem.onEnemySpawn -= _currentPhase.greenStateConfig.arenaSystem.onEnemySpawn;
        _currentPhase.greenStateConfig.arenaSystem.onEnemyDeath -= _currentPhase.greenStateConfig.arenaSystem.onEnemyDeath;
        _currentPhase.greenStateConfig.arenaSystem.onEnemySpawn += OnEnemySpawn;
        _currentPhase.greenStateConfig.arenaSystem.onEnemyDeath += OnEnemyDeath;

        yield return new WaitForSeconds(_currentPhase.greenStateConfig.timeBeforeHealingCast);
        _currentPhase.greenStateConfig.healingCastFeedbacks?.PlayFeedbacks();
        // Both loop points are 80 % of the cast: with a 10 s cast, loopFrom and loopTo are both 8.
        _currentPhase.greenStateConfig.timerAudio?.PlayCustomTimer(
            loopFrom: Mathf.Lerp(0f, _currentPhase.greenStateConfig.healingCastDuration, 0.8f),
            duration: _currentPhase.greenStateConfig.healingCastDuration,
            loopTo: Mathf.Lerp(0f, _currentPhase.greenStateConfig.healingCastDuration, 0.8f)
        );
        _currentPhase.greenStateConfig.arenaSystem.StartArena();

        // Only contacts with the Platforms layer count as walls.
        var contactFilter = new ContactFilter2D
        {
            useLayerMask = true,
            layerMask = LayerMask.GetMask("Platforms"),
        };
        // The first direction points away from the player: if the fused body is left of the
        // player, it moves left.
        var currentDirection = minionsJoined.position.x <
                               KingVariables._rigidbody2D.position.x
            ? Vector2.left
            : Vector2.right;
        var evadeEndTime = Time.time + _currentPhase.greenStateConfig.healingCastDuration;

        while (Time.time < evadeEndTime && !_currentPhase.greenStateConfig.arenaSystem.Ended)
        {
            var contacts = minionsJoined.GetContacts(contactFilter, _contacts);

            // Distance is clamped to [0, repulseMaxDistance] and mapped inversely onto speed. With
            // a maximum of 10 and a top speed of 8, a distance of 5 gives 4, and 10 or more gives
            // 0.
            var distanceSpeed = MMMaths.Remap(
                Mathf.Clamp(Vector2.Distance(
                    minionsJoined.position,
                    KingVariables._rigidbody2D.position
                ), 0f, _currentPhase.greenStateConfig.repulseMaxDistance),
                0f,
                _currentPhase.greenStateConfig.repulseMaxDistance,
                _currentPhase.greenStateConfig.repulseMaxSpeed,
                0f
            );

            // On a wall contact, the direction reverses, the body is pushed off at
            // wallBounceForce, and steering stops for 1 s. That second still counts toward
            // evadeEndTime.
            if (contacts > 0)
            {
                currentDirection *= -1;
                minionsJoined.velocity = currentDirection * _currentPhase.greenStateConfig.wallBounceForce;
                yield return new WaitForSeconds(1f);
                continue;
            }

            // A speed of 0 means the player is at or beyond the repulse distance. The direction is
            // still reset to point away, ready for when the player comes closer.
            if (distanceSpeed == 0)
            {
                currentDirection = minionsJoined.position.x < KingVariables._rigidbody2D.position.x
                    ? Vector2.left
                    : Vector2.right;
            }
            else if (currentDirection.x > 0 &&
                     minionsJoined.position.x < KingVariables._rigidbody2D.position.x ||
                     currentDirection.x < 0 && minionsJoined.position.x > KingVariables._rigidbody2D.position.x)
            {
                currentDirection = minionsJoined.position.x < KingVariables._rigidbody2D.position.x
                    ? Vector2.left
                    : Vector2.right;
            }

            minionsJoined.velocity = currentDirection * distanceSpeed;

            yield return new WaitForFixedUpdate();
        }

        // The heal only happens when the timer ended the loop. Example: healingAmount 50 and 50 %
        // survived give (int)25, capped so health never exceeds InitialHealth.
        if (!_currentPhase.greenStateConfig.arenaSystem.Ended)
        {
            var percent = _currentPhase.greenStateConfig.arenaSystem.EnemiesSurvivedPercent();
            _health.CurrentHealth = Mathf.Min(_health.CurrentHealth +
                                              (int) (_currentPhase.greenStateConfig.healingAmount * percent),
                _health.InitialHealth);
            _currentPhase.greenStateConfig.healingCompleteFeedbacks?.PlayFeedbacks();
        }

        // Runs whether or not a heal happened: enemies are removed, the arena is restored and the
        // flee effects stop.
        _currentPhase.greenStateConfig.arenaSystem.KillEnemies();
        _currentPhase.greenStateConfig.arenaSystem.RestoreArena();
        _currentPhase.greenStateConfig.healingCastFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.timerAudio?.StopTimer();
        minionsJoined.velocity = Vector2.zero;
        _animator.SetInteger(AnimatorMinion1Status, 0);
        _animator.SetInteger(AnimatorMinion2Status, 0);
        _currentPhase.greenStateConfig.startRunAwayFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.stopRunAwayFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.75f);
    }

    private IEnumerator PurpleState()
    {
        if (v2Mode && _aimshootActivated == false)
        {
            // The spawn point and the point passed to Initialize are drawn separately, so they can
            // differ.
            _aimShoot = Instantiate(aimShoot, aimShootSpawnPoints[Random.Range(0, aimShootSpawnPoints.Length)].position, Quaternion.identity);
            _aimShoot.Initialize(aimShootSpawnPoints[Random.Range(0, aimShootSpawnPoints.Length)]);
            _aimshootActivated = true;
        }
        
        // A speed-based tween on the fixed update, so the time to reach the start position grows
        // with the distance.
        var moveTweener = minionsJoined.transform.DOMove(_minionsInitPosition, _currentPhase.purpleStateConfig.goCenterSpeed)
            .SetSpeedBased(true).SetUpdate(UpdateType.Fixed);
        _animator.SetInteger(AnimatorMinion1Status, 3);
        _animator.SetInteger(AnimatorMinion2Status, 3);
        // Waits at least 1.5 s, and longer if the tween has not finished yet.
        yield return new WaitForSeconds(1.5f);
        yield return moveTweener.WaitForCompletion();
        _animator.SetInteger(AnimatorMinion1Status, 4);
        _animator.SetInteger(AnimatorMinion2Status, 4);

        yield return new WaitForSeconds(_currentPhase.purpleStateConfig.timeBeforeWaves);

        // wavesAmount is a float, so a fractional value rounds up: 2.5 gives waves for i = 0, 1
        // and 2.
        for (var i = 0; i < _currentPhase.purpleStateConfig.wavesAmount; i++)
        {
            _currentPhase.purpleStateConfig.startSpawnFeedbacks?.PlayFeedbacks();
            // Without a prefab, each wave only plays its feedbacks and the fire trigger.
            if (_currentPhase.purpleStateConfig.wavePrefab != null)
            {
                var angle = Random.Range(_currentPhase.purpleStateConfig.targetAngle.x,
                    _currentPhase.purpleStateConfig.targetAngle.y);
                var spawnPos = (Vector3) minionsJoined.position;
                spawnPos.z = -0.03f;
                var wave = Instantiate(_currentPhase.purpleStateConfig.wavePrefab, spawnPos,
                    Quaternion.AngleAxis(angle, Vector3.forward));
                wave.OpenAngle = Random.Range(_currentPhase.purpleStateConfig.openAngle.x,
                    _currentPhase.purpleStateConfig.openAngle.y);
                wave.LoadDuration = _currentPhase.purpleStateConfig.loadDuration;
                // With the 0.4 s after the fire trigger, each wave takes loadDuration in total.
                // Example: 1.2 gives 0.8 s here plus 0.4 s below.
                yield return new WaitForSeconds(_currentPhase.purpleStateConfig.loadDuration - 0.4f);
            }

            _currentPhase.purpleStateConfig.hitSpawnFeedbacks?.PlayFeedbacks();
            _animator.SetTrigger(AnimatorWaveFire);
            yield return new WaitForSeconds(0.4f);
            _currentPhase.purpleStateConfig.spawnWaveFeedbacks?.PlayFeedbacks();
            // There is no gap after the last wave, only the fixed 0.6 s below.
            if (i < _currentPhase.purpleStateConfig.wavesAmount - 1)
            {
                yield return new WaitForSeconds(_currentPhase.purpleStateConfig.timeBetweenWaves);
            }
        }

        yield return new WaitForSeconds(0.6f);
        _animator.SetInteger(AnimatorMinion1Status, 0);
        _animator.SetInteger(AnimatorMinion2Status, 0);
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Ricochet attack. The fused body moves at a fixed speed in a diagonal direction, flips one
    /// velocity component on each new platform contact, and leaves damage trails for
    /// blueStateConfig.duration seconds.
    /// </summary>
    private IEnumerator BlueState()
    {
        if (v2Mode && _aimshootActivated == false)
        {
            _aimShoot = Instantiate(aimShoot, aimShootSpawnPoints[Random.Range(0, aimShootSpawnPoints.Length)].position, Quaternion.identity);
            _aimShoot.Initialize(aimShootSpawnPoints[Random.Range(0, aimShootSpawnPoints.Length)]);
            _aimshootActivated = true;
        }
        
        _animator.SetInteger(AnimatorMinion1Status, 5);
        _animator.SetInteger(AnimatorMinion2Status, 5);
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForFixedUpdate();
        _animator.SetInteger(AnimatorMinion1Status, 6);
        _animator.SetInteger(AnimatorMinion2Status, 6);

        _currentPhase.blueStateConfig.startMoveFeedbacks?.PlayFeedbacks();

        // DamageTrail keeps running only while the state is Blue and the component is active. It
        // is also stopped explicitly below.
        var trailCoroutine = StartCoroutine(DamageTrail());
        var contactFilter = new ContactFilter2D
        {
            useLayerMask = true,
            layerMask = LayerMask.GetMask("Platforms"),
        };
        var angle = 45f;
        // Picks one of four diagonals with jitter. Int Random.Range excludes the maximum, so case
        // 1 gives an angle from 130 to 139.
        switch (Random.Range(0, 4))
        {
            case 0:
                angle = Random.Range(40, 50);
                break;
            case 1:
                angle = Random.Range(130, 140);
                break;
            case 2:
                angle = Random.Range(220, 230);
                break;
            case 3:
                angle = Random.Range(310, 320);
                break;
        }

        // Rotates the right vector by the angle and scales it. At 45° and a speed of 10, the
        // velocity is about (7.07, 7.07).
        var currentVelocity = (Vector2) (Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right *
                                         _currentPhase.blueStateConfig.moveSpeed);
        Vector2 lastNormal;
        lastNormal = default;
        var startTime = Time.time;

        while (_currentPhase.blueStateConfig.duration > Time.time - startTime)
        {
            // Comparing against the last normal keeps a contact that lasts several physics steps
            // from flipping the velocity again on every step.
            if (minionsJoined.GetContacts(contactFilter, _contacts) > 0 && lastNormal != _contacts[0].normal)
            {
                lastNormal = _contacts[0].normal;
                // A normal between 45° and 135° from the right vector, such as (0, 1) at 90°, is a
                // floor or ceiling, so y flips. A side wall flips x.
                var angleBetween = Vector2.Angle(Vector2.right, _contacts[0].normal);
                if (angleBetween > 45 && angleBetween < 135)
                {
                    currentVelocity.y *= -1;
                }
                else
                {
                    currentVelocity.x *= -1;
                }

                _animator.SetTrigger(AnimatorRicoImpact);
                _currentPhase.blueStateConfig.bounceFeedbacks?.PlayFeedbacks();
            }

            // Velocity is set on every step, so collisions never change the speed or the direction
            // except through the flips above.
            minionsJoined.velocity = currentVelocity;

            yield return new WaitForFixedUpdate();
        }

        StopCoroutine(trailCoroutine);
        minionsJoined.velocity = Vector2.zero;
        _animator.SetInteger(AnimatorMinion1Status, 0);
        _animator.SetInteger(AnimatorMinion2Status, 0);
        _currentPhase.blueStateConfig.startMoveFeedbacks?.StopFeedbacks();
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// The boss's exposed window. The collider turns on and invulnerability turns off, so damage
    /// reaches OnHitDamage. When the window closes, both minions are revived, which StatesLoop
    /// waits out.
    /// </summary>
    private IEnumerator VulnerableState()
    {
        if (v2Mode)
        {
            if(_hLaserActivated){
                _horzLaser.DestroyObject();
                _hLaserActivated = false;
            }
            if(_vLaserActivated){
                _vertLaser.DestroyObject();
                _vLaserActivated = false;
            }
        }
        
        idleToAlertRoomFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorRoomStatus, 2);
        _animator.SetInteger(AnimatorStatus, 2);

        _health.Invulnerable = false;
        _collider.enabled = true;
        // Started by name, one second late. StopAllCoroutines in TotalDeath or OnMinionsDeath also
        // cancels it.
        StartCoroutine(nameof(InstantiateVulnerableLaser));

        // The return-to-idle feedback plays returnToIdelFeedbacksTime before the end. With a
        // duration of 8 and a lead of 1, the waits are 7 s and then 1 s. A duration no longer than
        // the lead skips the feedback.
        if (_currentPhase.vulnerableStateConfig.duration > returnToIdelFeedbacksTime)
        {
            yield return new WaitForSeconds(_currentPhase.vulnerableStateConfig.duration - returnToIdelFeedbacksTime);
            returnToIdelFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(returnToIdelFeedbacksTime);
        }
        else
        {
            yield return new WaitForSeconds(_currentPhase.vulnerableStateConfig.duration);
        }
        
        if (_vulnerableLaser != null)
        {
            // Plays the detector's off animation and destroys it one second later. The reference
            // is cleared at once, so total death does not repeat this.
            _vulnerableLaser.GetComponent<Animator>().SetTrigger("DetectorOff"); 
            Destroy(_vulnerableLaser, 1f);
            _vulnerableLaser = null;
        }

        _collider.enabled = false;
        _health.Invulnerable = true;
        alertToIdleRoomFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorRoomStatus, 0);
        _animator.SetInteger(AnimatorStatus, 0);

        leftMinion.Revive();
        rightMinion.Revive();
    }
    
    /// <summary>
    /// The laser is created as a child of the spawn transform, after a 1 s delay from the start of
    /// the vulnerable window.
    /// </summary>
    private IEnumerator InstantiateVulnerableLaser()
    {
        yield return new WaitForSeconds(1f);
        _vulnerableLaser = Instantiate(_currentPhase.vulnerableStateConfig.laserCentinelPrefab,
            _currentPhase.vulnerableStateConfig.laserCentinelSpawnPosition).gameObject;

    }

    private IEnumerator PauseState()
    {
        yield return new WaitWhile(() => _paused);
    }

    private IEnumerator DeathState()
    {
        // Only waits one frame.
        yield return null;
    }

    /// <summary>
    /// Final sequence: saves the defeat, with an id that depends on v2Mode, and removes the
    /// battery, the minions and the laser. It then plays the death animation and, after 11.6 s, the
    /// death feedbacks, and hands the level flags back.
    /// </summary>
    private IEnumerator TotalDeathState()
    {
        //Save Total Boss Defeated
        if (v2Mode == true){
            ProgressController.Progress.saveBossDefeated(16);
        }else {
            ProgressController.Progress.saveBossDefeated(9);
        }
        _currentPhase.battery.Destroy();
        leftMinion.TotalDeath();
        rightMinion.TotalDeath();
        if (_vulnerableLaser != null)
        {
            _vulnerableLaser.GetComponent<Animator>().SetTrigger("DetectorOff"); 
            Destroy(_vulnerableLaser, 1f);
            _vulnerableLaser = null;
        }
        yield return null;
        // The animator status is set one frame after the cleanup. The room status follows after
        // timeToDisableAlarmOnDeath.
        _animator.SetInteger(AnimatorStatus, 3);
        StartCoroutine(DisableAlarmDelayed());

        yield return new WaitForSeconds(11.6f);
        totalDeathFeedbacks?.PlayFeedbacks();
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
    }

    private IEnumerator DisableAlarmDelayed()
    {
        yield return new WaitForSeconds(timeToDisableAlarmOnDeath);
        _animator.SetInteger(AnimatorRoomStatus, 3);
    }
    
    /// <summary>
    /// Duplicate spawn calls for the same enemy are ignored. The beam is made a child of the fused
    /// body at its origin and aims at the enemy.
    /// </summary>
    private void OnEnemySpawn(Health enemy)
    {
        if (_enemyBeams.ContainsKey(enemy)) return;
        var beam = Instantiate(_currentPhase.greenStateConfig.enemyBeamPrefab, Vector3.zero, Quaternion.identity);
        beam.transform.SetParent(minionsJoined.transform);
        beam.transform.localPosition = Vector3.zero;
        beam.Target = enemy.transform;
        _enemyBeams.Add(enemy, beam);
    }

    private void OnEnemyDeath(Health enemy)
    {
        // Enemies without a beam are ignored. Otherwise the beam is destroyed and the entry
        // removed.
        if (!_enemyBeams.TryGetValue(enemy, out var beam)) return;
        beam.DestroyObject();
        _enemyBeams.Remove(enemy);
    }
    
    private IEnumerator DamageTrail()
    {
        // The state is checked on every pass, so the trail stops at the next pass once Blue ends.
        // The first trail appears after one physics step.
        while (isActiveAndEnabled && _currentState == State.Blue)
        {
            yield return new WaitForFixedUpdate();
            // The angle is signed, so a trail moving downward is turned downward, along its movement.
            var rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, minionsJoined.velocity), Vector3.forward);
            Instantiate(damageTrailPrefab, minionsJoined.position, rotation);
            yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBetweenDamageTrail);
        }
    }

    /// <summary>
    /// Subscribed to the boss Health in Start. The boss can only be hit during VulnerableState,
    /// when its collider is on. Damage that empties the bar destroys the phase's battery and
    /// advances the fight. Any other hit only damages the battery.
    /// </summary>
    private void OnHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration,
        float invincibilityDuration)
    {
        _animator.SetTrigger(AnimatorAIDamage);

        if (_health.CurrentHealth <= 0)
        {
            _currentPhase.battery.Destroy();
            // With four configs, indexes 0 to 2 move to the next phase, and index 3 ends the
            // fight.
            if (_currentPhaseIndex < phasesConfig.Length - 1)
            {
                NextPhase();
            }
            else
            {
                TotalDeath();
            }
        }
        else
        {
            _currentPhase.battery.Damage();
        }
    }

    private void OnMinionsHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration,
        float invincibilityDuration)
    {
        // Sends the fused body's remaining health as a ratio: 30 of 60 gives 0.5.
        _animator.SetFloat(AnimatorFusionHealth, (float) _minionsJoinedHealth.CurrentHealth / _minionsJoinedHealth.InitialHealth);
        _currentPhase.joinConfig.damageJoinFeedbacks?.PlayFeedbacks();
    }

    private void OnMinionsDeath()
    {
        // The state loop is stopped here, with the state that it runs; MinionsDeath restarts it
        // after the fused form breaks.
        if (_loopCoroutine != null)
        {
            // StopAllCoroutines ends every coroutine on this component, not only the loop, so a
            // half-finished join or Vulnerable window is cut off as well.
            StopAllCoroutines();
            _loopCoroutine = null;
        }

        StartCoroutine(MinionsDeath());
    }

    /// <summary>
    /// Stops the fused body, waits a frame, pauses if needed, plays the break animations and stops
    /// all attack feedbacks of the phase. After 1 s it splits the minions, waits for the split,
    /// resumes them and restarts the loop if no other handler has done so.
    /// </summary>
    private IEnumerator MinionsDeath()
    {
        minionsJoined.velocity = Vector2.zero;
        yield return null;

        if (_currentState != State.Pause)
        {
            Pause();
            _currentState = State.Pause;
            StartCoroutine(PauseState());
        }

        _animator.SetTrigger(AnimatorFusionBreakR);
        _animator.SetTrigger(AnimatorFusionBreakL);
        FeedBackDeath();
        _currentPhase.joinConfig.breakJoinFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1f);
        DisjoinMinions();
        yield return new WaitWhile(() => leftMinion.Joined || rightMinion.Joined);
        PlayMinions();

        if (_loopCoroutine == null)
        {
            _loopCoroutine = StartCoroutine(StatesLoop());
        }
    }

    /// <summary>
    /// Only the second minion to die acts. The left handler returns while the right minion is still
    /// alive, and the right handler mirrors it. Only the loop coroutine is stopped here, not the
    /// other coroutines.
    /// </summary>
    private void OnLeftMinionDeath()
    {
        if (rightMinion.CurrentState != UnderseaBossMinionController.State.Death) return;
        if (_loopCoroutine != null)
        {
            StopCoroutine(_loopCoroutine);
            _loopCoroutine = null;
        }

        StartCoroutine(LeftMinionDeath());
    }

    /// <summary>
    /// Waits a frame and then runs the vulnerable window inside this coroutine. The loop restarts
    /// afterwards, unless something else has already started one.
    /// </summary>
    private IEnumerator LeftMinionDeath()
    {
        yield return null;
        _currentState = State.Vulnerable;
        yield return VulnerableState();

        if (_loopCoroutine == null)
        {
            _loopCoroutine = StartCoroutine(StatesLoop());
        }
    }

    private void OnRightMinionDeath()
    {
        if (leftMinion.CurrentState != UnderseaBossMinionController.State.Death) return;
        if (_loopCoroutine != null)
        {
            StopCoroutine(_loopCoroutine);
            _loopCoroutine = null;
        }

        StartCoroutine(RightMinionDeath());
    }

    private IEnumerator RightMinionDeath()
    {
        yield return null;
        _currentState = State.Vulnerable;
        yield return VulnerableState();

        if (_loopCoroutine == null)
        {
            _loopCoroutine = StartCoroutine(StatesLoop());
        }
    }

    /// <summary>
    /// Stops the looping feedbacks of every attack state in the current phase, plus the join start
    /// feedback, so none keeps playing after the fused form breaks.
    /// </summary>
    private void FeedBackDeath()
    {
        _currentPhase.greenStateConfig.startRunAwayFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.stopRunAwayFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.healingCastFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.healingCompleteFeedbacks?.StopFeedbacks();
        _currentPhase.purpleStateConfig.startSpawnFeedbacks?.StopFeedbacks();
        _currentPhase.purpleStateConfig.hitSpawnFeedbacks?.StopFeedbacks();
        _currentPhase.purpleStateConfig.spawnWaveFeedbacks?.StopFeedbacks();
        _currentPhase.blueStateConfig.startMoveFeedbacks?.StopFeedbacks();
        _currentPhase.blueStateConfig.bounceFeedbacks?.StopFeedbacks();
        _currentPhase.joinConfig.startJoinFeedbacks?.StopFeedbacks();
    }

    #region Außere Control Methods
    
    /// <summary>
    /// Play and UnPause both clear _paused and have the same effect. The Button attribute exposes
    /// this one in the inspector.
    /// </summary>
    [Button]
    public void Play()
    {
        _paused = false;
    }

    [Button]
    public void Pause()
    {
        _paused = true;
    }

    public void UnPause()
    {
        _paused = false;
    }

    /// <summary>
    /// Runs the vulnerable window outside the loop, with the minions paused. Nothing here stops a
    /// loop that is running.
    /// </summary>
    [Button]
    public void Vulnerable()
    {
        PauseMinions();
        StartCoroutine(VulnerableState());
    }

    #endregion

    #region Minions Control Methods

    /// <summary>
    /// In v2 mode, phases 0 and 1 get a horizontal laser. Phases 2 and 3 get both lasers, but only
    /// when neither exists yet. The minions are then resumed in every mode.
    /// </summary>
    [Button]
    public void PlayMinions()
    {
        if (v2Mode)
        {
            if (_currentPhaseIndex == 0 || _currentPhaseIndex == 1)
            {
                if (!_hLaserActivated)
                {
                    _horzLaser = Instantiate(horizontalLaser, horzLaserSpawnPosition);
                    _hLaserActivated = true;
                }
            }

            if (_currentPhaseIndex == 2 || _currentPhaseIndex == 3)
            {
                if (!_hLaserActivated && !_vLaserActivated)
                {
                    _horzLaser = Instantiate(horizontalLaser, horzLaserSpawnPosition);
                    _vertLaser = Instantiate(verticalLaser, vertLaserSpawnPosition);
                    _hLaserActivated = true;
                    _vLaserActivated = true;
                }
            }
        }
        leftMinion.Play();
        rightMinion.Play();
    }

    [Button]
    public void PauseMinions()
    {
        leftMinion.Pause();
        rightMinion.Pause();
    }

    [Button]
    public void JoinMinions()
    {
        PauseMinions();
        StartCoroutine(JoinMinionsCoroutine());
    }

    /// <summary>
    /// The join order is: the room changes to status 1, both minions report pre-joined, there is a
    /// 0.666 s beat and the join feedback, then both report joined. Only after that do the fused
    /// body's colliders turn on, so it cannot be hit mid-join.
    /// </summary>
    private IEnumerator JoinMinionsCoroutine()
    {
        idleToBoostRoomFeedbacks?.PlayFeedbacks();
        leftMinion.Join();
        rightMinion.Join();
        _animator.SetInteger(AnimatorRoomStatus, 1);
        _animator.SetInteger(AnimatorStatus, 1);
        yield return new WaitUntil(() => leftMinion.PreJoined && rightMinion.PreJoined);
        yield return new WaitForSeconds(0.666f);
        _currentPhase.joinConfig.startJoinFeedbacks?.PlayFeedbacks();
        yield return new WaitUntil(() => leftMinion.Joined && rightMinion.Joined);
        _minionsCollider.enabled = true;
        _minionsHealthCollider.enabled = true;
    }

    [Button]
    public void DisjoinMinions()
    {
        if (v2Mode && _aimshootActivated)
        {
            _aimShoot.DestroyObject();
            _aimshootActivated = false;
        }
        
        StartCoroutine(DisjoinMinionsCoroutine());
    }

    /// <summary>
    /// Colliders turn off first and the fused health is refilled for the next join. DOKill stops
    /// any tween still moving the fused body, such as the Green or Purple moves.
    /// </summary>
    private IEnumerator DisjoinMinionsCoroutine()
    {
        _minionsCollider.enabled = false;
        _minionsHealthCollider.enabled = false;
        _minionsJoinedHealth.CurrentHealth = _minionsJoinedHealth.InitialHealth;
        minionsJoined.transform.DOKill();
        _animator.SetTrigger(AnimatorFusionEndR);
        _animator.SetTrigger(AnimatorFusionEndL);
        _currentPhase.joinConfig.startDisjoinFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(1f);
        leftMinion.Disjoin();
        rightMinion.Disjoin();

        // The minions' world positions are saved and put back, so resetting the fused body to its
        // start does not shift the minions.
        var currentLeftMinionPosition = leftMinion.transform.position;
        var currentRightMinionPosition = rightMinion.transform.position;
        minionsJoined.transform.position = _minionsInitPosition;
        leftMinion.transform.position = currentLeftMinionPosition;
        rightMinion.transform.position = currentRightMinionPosition;

        boostToIdleRoomFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorRoomStatus, 0);
        _animator.SetInteger(AnimatorStatus, 0);
        _animator.SetFloat(AnimatorFusionHealth, 1);
        // Ends only when both minions report that they are no longer joined.
        yield return new WaitWhile(() => leftMinion.Joined || rightMinion.Joined);
    }

    #endregion

    /// <summary>
    /// Refills and revives the boss Health, advances to the next config and enables its battery.
    /// Callers must make sure a next config exists, as OnHitDamage does.
    /// </summary>
    public void NextPhase()
    {
        _health.CurrentHealth = _health.InitialHealth;
        _health.Revive();
        _currentPhase = phasesConfig[++_currentPhaseIndex];
        _currentPhase.battery.Enable();
        leftMinion.NextPhase();
        rightMinion.NextPhase();
    }

    public void TotalDeath()
    {
        // Ends the loop and every other coroutine on this component, such as a running vulnerable
        // window, before the final sequence starts.
        StopAllCoroutines();
        _currentState = State.TotalDeath;
        StartCoroutine(TotalDeathState());
    }

    /// <summary>
    /// Dialog is only set in Start. Death maps to DeathState, which only waits one frame.
    /// </summary>
    public enum State
    {
        Dialog,
        Spawn,
        Green,
        Purple,
        Blue,
        Vulnerable,
        Pause,
        Death,
        TotalDeath,
    }

    /// <summary>
    /// Settings for one phase. Each attack state reads the entry for _currentPhaseIndex.
    /// </summary>
    [Serializable]
    public class PhaseConfig
    {
        public UnderseaBossBatteryController battery;
        public GreenStateConfig greenStateConfig;
        public PurpleStateConfig purpleStateConfig;
        public BlueStateConfig blueStateConfig;
        public VulnerableStateConfig vulnerableStateConfig;
        public JoinConfig joinConfig;
    }

    [Serializable]
    public class GreenStateConfig
    {
        [Header("Settings")] public float timeBeforeHealingCast;
        public float healingCastDuration;
        /// <summary>
        /// The largest possible heal. GreenState scales it by the share of arena enemies that
        /// survived.
        /// </summary>
        public int healingAmount;
        /// <summary>
        /// The distance at which flee speed drops to zero. Closer distances scale up to
        /// repulseMaxSpeed.
        /// </summary>
        public float repulseMaxDistance;
        public float repulseMaxSpeed;
        public float wallBounceForce;

        [Header("Prefabs")] public UnderseaBossEnemyBeam enemyBeamPrefab;

        [Header("References")] public ArenaSystem arenaSystem;
        public Transform minionsPosition;

        [Header("Feedbacks")] public MMFeedbacks startRunAwayFeedbacks;
        public MMFeedbacks stopRunAwayFeedbacks;
        public MMFeedbacks healingCastFeedbacks;
        public MMFeedbacks healingCompleteFeedbacks;

        [Header("Timer")] public TimerPuzzlePichtAudio timerAudio;
    }

    [Serializable]
    public class PurpleStateConfig
    {
        [Header("Settings")] public float goCenterSpeed;
        public float timeBeforeWaves;
        /// <summary>
        /// A float, compared against an int counter, so fractional values round up to one more
        /// wave.
        /// </summary>
        public float wavesAmount;

        /// <summary>
        /// Range in degrees for each wave's rotation around z. A value is drawn per wave.
        /// </summary>
        [MinMaxSlider(-360f, 360f)] public Vector2 targetAngle;

        [MinMaxSlider(0f, 360f)] public Vector2 openAngle;
        /// <summary>
        /// The total time of each wave. 0.4 s of it comes after the fire trigger.
        /// </summary>
        public float loadDuration;
        public float timeBetweenWaves;

        [Header("Prefabs")] public UnderseaBossWaveController wavePrefab;

        [Header("Feedbacks")] public MMFeedbacks startSpawnFeedbacks;
        public MMFeedbacks hitSpawnFeedbacks;
        public MMFeedbacks spawnWaveFeedbacks;
    }

    [Serializable]
    public class BlueStateConfig
    {
        [Header("Settings")] public float moveSpeed;
        /// <summary>
        /// The length of the ricochet in seconds, measured with Time.time.
        /// </summary>
        public float duration;
        public float timeBetweenDamageTrail;

        [Header("Feedbacks")] public MMFeedbacks startMoveFeedbacks;
        public MMFeedbacks bounceFeedbacks;
    }

    [Serializable]
    public class VulnerableStateConfig
    {
        /// <summary>
        /// The length of the exposed window. The return-to-idle feedback starts
        /// returnToIdelFeedbacksTime before its end.
        /// </summary>
        [Header("Settings")] public float duration;

        [Header("Prefabs")] public LaserCentinelController laserCentinelPrefab;
        public Transform laserCentinelSpawnPosition;
    }

    [Serializable]
    public class JoinConfig
    {
        /// <summary>
        /// attackToJoin is the number of separate attacks each minion needs before the minions
        /// fuse. attackToDisjoin is the number of attack states the fused form runs before they
        /// split.
        /// </summary>
        [Header("Settings")] public int attackToJoin;
        public int attackToDisjoin;

        [Header("Feedbacks")] public MMFeedbacks startJoinFeedbacks;
        public MMFeedbacks startDisjoinFeedbacks;

        public MMFeedbacks damageJoinFeedbacks;

        public MMFeedbacks breakJoinFeedbacks;
    }
}
