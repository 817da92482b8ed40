/*
 * Runs one of two boss minions as a coroutine state machine: after a one-second spawn, StatesLoop
 * keeps asking NextState for a state and runs that state's coroutine, while Update sizes the laser
 * and shield-ray sprites and FixedUpdate turns the minion toward its target. Each attack reads its
 * timings from the PhaseConfig chosen by _currentPhaseIndex, moves the minion with DOTween and
 * drives a shared boss Animator through per-minion parameters. The partner in otherMinion is
 * checked so both minions avoid the same attack, and it receives the green shield. Health death
 * cuts in through OnDeath, and outside callers use the public Play, Pause, NextPhase, Join,
 * Disjoin, Revive and TotalDeath methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class UnderseaBossMinionController : MonoBehaviour
{
    /// <summary>
    /// Groups every tuning block one phase needs. NextState and Start pick a block by
    /// _currentPhaseIndex, and each attack coroutine reads only that block's sub-configs.
    /// </summary>
    [Serializable]
    private class PhaseConfig
    {
        public GreenStateConfig greenStateConfig;
        public PurpleStateConfig purpleStateConfig;
        public BlueStateConfig blueStateConfig;
        public DeathAndReviveStateConfig deathAndReviveStateConfig;
        public JoinConfig joinConfig;
        public JoinConfig disjoinConfig;
        public MMFeedbacks explosionFeedbacks;
        public MMFeedbacks reviveFeedbacks;
    }
        
    /// <summary>
    /// Indexed by _currentPhaseIndex. NextPhase only moves the index, so a running attack keeps the
    /// old block until NextState runs again.
    /// </summary>
    [SerializeField] private PhaseConfig[] phasesConfig;
    /// <summary>
    /// Start copies exactly one of these three into the Health component's initial, maximum and
    /// current values, picked by the game difficulty.
    /// </summary>
    [SerializeField] private int easyHealth;
    [SerializeField] private int normalHealth;
    [SerializeField] private int hardHealth;
        
    [Header("All Phases Prefabs")]
    [SerializeField] private Transform damageTrailPrefab;
        
    [Header("All Phases References")]
    [SerializeField] private UnderseaBossController mainBoss;
    /// <summary>
    /// The paired minion. It gets the shield in the green attack, and NextState reads its
    /// CurrentState so both don't run the same attack.
    /// </summary>
    [SerializeField] private UnderseaBossMinionController otherMinion;
    /// <summary>
    /// Join measures the minion's distance to joinPoint and mirrors that distance around
    /// joinParent's x to find where the horizontal move ends.
    /// </summary>
    [SerializeField] private Transform joinPoint;
    [SerializeField] private Transform joinParent;
    [SerializeField] private MeshRenderer shieldRenderer;
    [SerializeField] private Collider2D shieldCollider;
    [SerializeField] private SpriteRenderer laserSprite;
    [SerializeField] private Animator laserAnimator;
    [SerializeField] private BoxCollider2D laserCollider;
    [SerializeField] private Transform laserImpact;
    [SerializeField] private Animator shieldRayAnimator;
    [SerializeField] private SpriteRenderer shieldRaySprite;
    [SerializeField] private SpriteRenderer shieldRaySpriteChild;

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks totalDeathFeedbacks;

    [Header("Common References")]
    [SerializeField] private Transform roomCenter;
    [SerializeField] private Transform topLeftCorner;
    [SerializeField] private Transform topRightCorner;
    [SerializeField] private Transform botLeftCorner;
    [SerializeField] private Transform botRightCorner;
    
    [Header("Debug")]
    [SerializeField, Dropdown("StatesValues")] private string forceState;
    [SerializeField, Dropdown("PhasesValues"), ShowIf("ValidState")] private string forcePhase;
        
    private Rigidbody2D _rigidbody2D;
    private Collider2D _collider2D;
    private Animator _animator;
    private Health _health;
    private DamageOnTouch _damageOnTouch;
    /// <summary>
    /// The Animator comes from the main boss and is shared by both minions, so every parameter has
    /// a "1" and a "2" copy. The minion that starts left of roomCenter writes the "2" set and the
    /// other writes the "1" set.
    /// </summary>
    private static readonly int AnimatorMinion1Reset = Animator.StringToHash("Minion1Reset");
    private static readonly int AnimatorMinion2Reset = Animator.StringToHash("Minion2Reset");
    private static readonly int AnimatorMinion1Status = Animator.StringToHash("Minion1status");
    private static readonly int AnimatorMinion2Status = Animator.StringToHash("Minion2status");
    private static readonly int AnimatorMinionHealth1 = Animator.StringToHash("MinionHealth1");
    private static readonly int AnimatorMinionHealth2 = Animator.StringToHash("MinionHealth2");
    private static readonly int AnimatorMinion1Explosion = Animator.StringToHash("Minion1Explosion");
    private static readonly int AnimatorMinion2Explosion = Animator.StringToHash("Minion2Explosion");
    private static readonly int AnimatorMinionFChargeSpd = Animator.StringToHash("MinionFChargeSpd");
    private static readonly int AnimatorMinionShield1 = Animator.StringToHash("MinionShield1");
    private static readonly int AnimatorMinionShield2 = Animator.StringToHash("MinionShield2");
    private static readonly int AnimatorShieldRayBeam = Animator.StringToHash("Beam");
    private static readonly int AnimatorStatus = Animator.StringToHash("status");

    /// <summary>
    /// Degrees per second used by FixedUpdate. Any value at or below 0.01 stops the turning, which
    /// BlueState uses to lock its aim.
    /// </summary>
    private float _currentLookRotationSpeed;
    /// <summary>
    /// Fixed once in Start from the spawn position. Unlike InLeftSide it never changes, so the
    /// animator parameter set stays the same while the minion moves.
    /// </summary>
    private bool _leftMinion;
    private int _currentPhaseIndex;
    private PhaseConfig _currentPhase;
    private State _currentState;
    /// <summary>
    /// True only between the shot and the laser's disappearance. Update needs it before impact
    /// particles may play.
    /// </summary>
    private bool _laserShooting;
    private ParticleSystem[] _laserImpactParticles;
    /// <summary>
    /// The transform the laser hit on the previous frame. Impact particles play only while the same
    /// object is hit on two frames in a row.
    /// </summary>
    private Transform _lastPlatformHit;
    private float _initMass;
    /// <summary>
    /// The attacks NextState picks from. FixedUpdate turns the minion only in these states.
    /// </summary>
    private readonly State[] _attackStates = {State.Green, State.Purple, State.Blue}; 
    /// <summary>
    /// Rigidbody position at Start. It is the target of the blue retreat, of the revive move and of
    /// Disjoin.
    /// </summary>
    private Vector3 _initPosition;
    /// <summary>
    /// Starts true, so the first pass of StatesLoop goes into PauseState until Play is called.
    /// </summary>
    private bool _paused = true;
    /// <summary>
    /// Kept so Join and Disjoin can refuse to start while a previous join or disjoin move is still
    /// running.
    /// </summary>
    private Sequence _joinSequence;
    /// <summary>
    /// One-slot buffer shared by the laser raycast and the blue collider cast. Only the nearest hit
    /// is kept.
    /// </summary>
    private readonly RaycastHit2D[] _hits2D = new RaycastHit2D[1];

    /// <summary>
    /// True while StatesLoop is running an attack. PauseState clears it, and Join and Disjoin
    /// return early while it is true.
    /// </summary>
    public bool Playing { get; private set; }
    /// <summary>
    /// Set once the join move reaches its end pose. It clears 1.05 seconds later, when Joined
    /// becomes true.
    /// </summary>
    public bool PreJoined { get; private set; }
    public bool Joined { get; private set; }
    /// <summary>
    /// Counts the states NextState picks outside pause and debug forcing. Join resets it to zero,
    /// and outside code may read or set it.
    /// </summary>
    public int AttacksCounter { get; set; }

    public State CurrentState => _currentState;

    /// <summary>
    /// Computed from the current rigidbody position, so it can differ from _leftMinion after the
    /// minion moves.
    /// </summary>
    public bool InLeftSide => _rigidbody2D.position.x < roomCenter.position.x;

    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _collider2D = GetComponent<Collider2D>();
        // The Animator is taken from the main boss's hierarchy, not from this object, which is why
        // the parameters are split per minion.
        _animator = mainBoss.GetComponentInParent<Animator>();
        _health = GetComponent<Health>();
        _damageOnTouch = GetComponent<DamageOnTouch>();
        // Includes inactive children, so particle systems under a disabled laser object are still
        // collected for LaserImpactParticlesEnabled.
        _laserImpactParticles = laserAnimator.GetComponentsInChildren<ParticleSystem>(true);
    }

    private IEnumerator Start()
    {
        // If the difficulty is none of the three cases, Health keeps the values it already had.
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
        
        // Must run after the minion is placed. Every later choice of animator parameter depends on
        // this flag.
        _leftMinion = _rigidbody2D.position.x < roomCenter.position.x;
        _health.OnHit += OnHit;
        _health.OnDeath += OnDeath;
        _initMass = _rigidbody2D.mass;
        _initPosition = _rigidbody2D.position;
        LaserImpactParticlesEnabled(false);

        // Reads phase 0 unless NextPhase ran before Start, so phasesConfig needs at least one
        // entry.
        _currentPhase = phasesConfig[_currentPhaseIndex];
        _currentState = State.Spawn;
        // The spawn wait finishes before the loop starts. Because _paused starts true, the loop
        // then goes straight into PauseState.
        yield return SpawnState();
        StartCoroutine(StatesLoop());
    }

    private void Update()
    {
        if (_currentState == State.Purple)
        {
            // Casts from the laser origin along -transform.up, the direction FixedUpdate turns
            // toward the target. The ray is capped at laserMaxDistance, and only layers in
            // laserHitLayers can stop it.
            var hitCount = Physics2D.RaycastNonAlloc(laserAnimator.transform.position, -transform.up, _hits2D, _currentPhase.purpleStateConfig.laserMaxDistance, _currentPhase.purpleStateConfig.laserHitLayers);
            if (hitCount > 0)
            {
                if (_currentPhase.purpleStateConfig.laserHitLayers.Match(_hits2D[0].transform))
                {
                    if (_laserShooting)
                    {
                        // The impact particles turn on only when this frame's hit matches the last
                        // one. On the first frame on a new platform they stop, and they restart on
                        // the next frame.
                        if (_hits2D[0].transform == _lastPlatformHit)
                        {
                            LaserImpactParticlesEnabled(true);
                        }
                        else
                        {
                            LaserImpactParticlesEnabled(false);
                        }
                    }
                    _lastPlatformHit = _hits2D[0].transform;
                    
                    // Turns the world hit distance into the sprite's local units. For example, a
                    // hit 6 units away with a lossy x scale of 2 gives a length of 3 and a local
                    // offset of 1.5.
                    var adjustedDistance = _hits2D[0].distance / laserSprite.transform.lossyScale.x;
                    var s = (Vector3) laserSprite.size;
                    s.x = adjustedDistance;
                    laserSprite.size = s;
                    
                    laserSprite.transform.localPosition = Vector3.right * (adjustedDistance / 2f);
                    laserImpact.transform.position = _hits2D[0].point;
                }
            }
            else
            {
                // On a miss the beam is drawn at full laserMaxDistance and the impact marker is
                // placed ahead of the sprite, with no particles.
                LaserImpactParticlesEnabled(false);
                var s = (Vector3) laserSprite.size;
                s.x = _currentPhase.purpleStateConfig.laserMaxDistance;
                laserSprite.size = s;
                
                laserSprite.transform.localPosition = Vector3.right * (_currentPhase.purpleStateConfig.laserMaxDistance / 2f);
                laserImpact.transform.position = laserSprite.transform.position + -transform.up * _currentPhase.purpleStateConfig.laserMaxDistance / 2f;
            }
        }

        // Runs every frame in every state, so the shield ray always spans the current distance
        // between the two minions: double that distance on the main sprite, and its negative on
        // the child sprite.
        var distance = Vector2.Distance(transform.position, otherMinion.transform.position);
        
        var size = shieldRaySprite.size;
        size.x = distance * 2;
        shieldRaySprite.size = size;

        size = shieldRaySpriteChild.size;
        size.x = distance * -1;
        shieldRaySpriteChild.size = size;
    }

    private void FixedUpdate()
    {
        // With the speed at 0 (blue lock-on) or outside an attack state, the current rotation is
        // kept.
        if (_currentLookRotationSpeed > 0.01f && _attackStates.Contains(_currentState))
        {
            // Green faces the partner minion it shields. Purple and Blue face
            // KingVariables._theKing.
            var referenceTransform = _currentState == State.Green ? otherMinion.transform : KingVariables._theKing.transform;
            // Angles are measured from straight down, matching the -transform.up facing. A target
            // directly to the right gives +90, and MoveTowardsAngle steps z toward it by speed
            // times fixedDeltaTime (180 deg/s gives 3.6° per 0.02 s step).
            var signedAngle = Vector2.SignedAngle(Vector2.down, referenceTransform.position - transform.position);
            var euler = transform.eulerAngles;
            euler.z = Mathf.MoveTowardsAngle(euler.z, signedAngle, _currentLookRotationSpeed*Time.fixedDeltaTime);
            transform.eulerAngles = euler;
        }
    }

    private IEnumerator StatesLoop()
    {
        // A second call while the loop is already waiting in PauseState ends at once, so two loops
        // don't run together.
        if (Playing && _currentState == State.Pause)
        {
            yield break;
        }
        Playing = true;
        
        // The loop body runs at least once and repeats until the component is disabled. Death and
        // total death do not return through here: they stop this coroutine with StopAllCoroutines.
        do
        {
            // NextState runs while _currentState still holds the state that just ended, so that
            // state is excluded from the next pick.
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
                case State.Pause:
                    yield return PauseState();
                    break;
                case State.Death:
                    yield return DeathState();
                    break;
                case State.Revive:
                    yield return ReviveState();
                    break;
                case State.TotalDeath:
                    yield return TotalDeathState();
                    break;
            }
        } while (isActiveAndEnabled);
        Playing = false;
    }

    private State NextState()
    {
        // The "--NONE--" entry and an empty string fail to parse, so the normal choice below is
        // used.
        if (Enum.TryParse(forceState, out State forcedState))
        {
            _currentPhaseIndex = int.Parse(forcePhase);
            _currentPhase = phasesConfig[_currentPhaseIndex];
            return forcedState;
        }
        
        if (_paused)
        {
            return State.Pause; 
        }

        // The phase block is read again on each pick, so a NextPhase call takes effect at the next
        // attack.
        AttacksCounter += 1;
        _currentPhase = phasesConfig[_currentPhaseIndex];
        // While the partner is dead or reviving, it can't be shielded, so Green is dropped. For
        // example, if this minion just ran Purple, only Blue is left.
        if (otherMinion.CurrentState == State.Death || otherMinion.CurrentState == State.Revive)
        {
            var exceptGreen = _attackStates.Where(state => state != State.Green && state != _currentState).ToArray();
            return exceptGreen[Random.Range(0, exceptGreen.Length)];
        }
        
        // Removes the partner's current state and this minion's last state. At most two of the
        // three attacks are removed, so the array is never empty. For example, partner in Purple
        // and self just in Blue leaves only Green.
        var exceptPartner = _attackStates.Where(state => state != otherMinion.CurrentState && state != _currentState).ToArray();
        return exceptPartner[Random.Range(0, exceptPartner.Length)];
    }

    private IEnumerator SpawnState()
    {
        yield return new WaitForSeconds(1f);
    }
    
    private IEnumerator GreenState()
    {
        // Status values written by the attack states: 1 green charge, 2 shield beam, 3 laser aim,
        // 4 laser fire, 5 blue charge, 6 blue dash, 0 idle.
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 1);
        _currentLookRotationSpeed = _currentPhase.greenStateConfig.lookRotationSpeed;
        yield return new WaitForSeconds(_currentPhase.greenStateConfig.timeBeforeShield);
        
        _currentPhase.greenStateConfig.shootShieldFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 2);
        shieldRayAnimator.SetBool(AnimatorShieldRayBeam, true);
        // The half-second delay lets the beam animation reach the partner before the partner's
        // shield turns on.
        yield return new WaitForSeconds(0.5f);
        otherMinion.EnableShield();

        var endTime = Time.time + _currentPhase.greenStateConfig.duration;
        // This waits up to the duration but ends early if the partner dies.
        yield return new WaitWhile(() => Time.time < endTime && otherMinion.CurrentState != State.Death);
        
        // Shield teardown runs whether the full duration passed or the partner died.
        _currentPhase.greenStateConfig.shootShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.stopShootShieldFeedbacks?.PlayFeedbacks();
        shieldRayAnimator.SetBool(AnimatorShieldRayBeam, false);
        otherMinion.DisableShield();
        
        yield return new WaitForSeconds(0.5f);
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 0);
        
        yield return new WaitForSeconds(_currentPhase.greenStateConfig.timeAfterShield);
    }

    private IEnumerator PurpleState()
    {
        // The whole aim, fire and fade cycle repeats numberOfShoot times. A count of 0 or less
        // makes the state end at once.
        for (var i = 0; i < _currentPhase.purpleStateConfig.numberOfShoot; i++)
        {
            // Turning slows in steps: free tracking first, then fast pointing, then slow pointing,
            // then shootingRotationSpeed while the beam is live.
            _currentLookRotationSpeed = _currentPhase.purpleStateConfig.lookRotationSpeed;
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.timeBeforePointing);

            _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 3);
            laserAnimator.SetInteger(AnimatorStatus, 1);
            _currentLookRotationSpeed = _currentPhase.purpleStateConfig.pointingRotationFastSpeed;
            _currentPhase.purpleStateConfig.laserPointingFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.laserPointingFastDuration);
            _currentLookRotationSpeed = _currentPhase.purpleStateConfig.pointingRotationLowSpeed;
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.laserPointingLowDuration);
            
            _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 4);
            // From here until the fade finishes, the collider can deal damage and Update may play
            // the impact particles.
            _laserShooting = true;
            laserCollider.enabled = true;
            laserAnimator.SetInteger(AnimatorStatus, 2);
            _currentLookRotationSpeed = _currentPhase.purpleStateConfig.shootingRotationSpeed;
            _currentPhase.purpleStateConfig.laserPointingFeedbacks?.StopFeedbacks();
            _currentPhase.purpleStateConfig.laserShotFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.laserShootingDuration);
            _currentPhase.purpleStateConfig.laserShotFeedbacks?.StopFeedbacks();
            _currentPhase.purpleStateConfig.laserEndShootFeedbacks?.PlayFeedbacks();
                        
            laserAnimator.SetInteger(AnimatorStatus, 3);
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.laserDisappearDuration);
            // These flags clear only after laserDisappearDuration, so the beam still counts as
            // shooting during its fade animation.
            _laserShooting = false;
            laserCollider.enabled = false;
            LaserImpactParticlesEnabled(false);
            _currentLookRotationSpeed = _currentPhase.purpleStateConfig.lookRotationSpeed;
            _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 0);
            
            yield return new WaitForSeconds(_currentPhase.purpleStateConfig.timeAfterDisappear);
        }
    }

    private IEnumerator BlueState()
    {
        _currentPhase.blueStateConfig.chargeShotFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 5);
        _currentLookRotationSpeed = _currentPhase.blueStateConfig.lookRotationSpeed;
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBeforeAim);
        _currentLookRotationSpeed = _currentPhase.blueStateConfig.aimRotationSpeed;
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.aimDuration);
        // A speed of 0 stops FixedUpdate's turning, and freezeRotation stops physics from turning
        // the body, so the dash direction is locked.
        _currentLookRotationSpeed = 0;
        _rigidbody2D.freezeRotation = true;
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBeforeGhost);

        var distance = _currentPhase.blueStateConfig.shotMaxDistance;
        var contactFilter2D = new ContactFilter2D
        {
            useLayerMask = true,
            layerMask = _currentPhase.blueStateConfig.shotHitLayers
        };
        // Sweeps the minion's own collider shape along the locked direction. A hit shortens the
        // dash so it stops at the obstacle, for example 4 units instead of a shotMaxDistance of
        // 10.
        var hitCount = _collider2D.Cast(-transform.up, contactFilter2D, _hits2D, _currentPhase.blueStateConfig.shotMaxDistance);
        if (hitCount > 0)
        {
            distance = _hits2D[0].distance;
        }
        // The distance is measured before this wait, so anything that moves during timeBeforeShot
        // does not change where the dash ends.
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBeforeShot);

        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 6);
        _currentPhase.blueStateConfig.shotFeedbacks?.PlayFeedbacks();
        _currentPhase.blueStateConfig.chargeShotFeedbacks?.StopFeedbacks();
        // SetSpeedBased makes shotSpeed units per second instead of a duration. The tween runs in
        // the fixed step to stay in line with the physics body.
        var tweener = transform.DOMove(_rigidbody2D.position + -(Vector2)transform.up * distance, _currentPhase.blueStateConfig.shotSpeed, false)
            .SetEase(_currentPhase.blueStateConfig.shotMoveCurve)
            .SetSpeedBased()
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() =>
            {
                _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 0);
                _currentPhase.blueStateConfig.impactFeedbacks?.PlayFeedbacks();
                _currentPhase.blueStateConfig.shotFeedbacks?.StopFeedbacks();
            });
        // Spawns a damage-trail instance at the current body position and rotation, then waits
        // timeBetweenDamageTrail, until the tween completes or is killed.
        while (tweener.active && !tweener.IsComplete())
        {
            yield return new WaitForFixedUpdate();
            Instantiate(damageTrailPrefab, _rigidbody2D.position, Quaternion.AngleAxis(_rigidbody2D.rotation, Vector3.forward));
            yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBetweenDamageTrail);
        }
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeBeforeRetreat);

        // The retreat targets the saved spawn position. Rotation is freed only after arrival, so
        // the minion stays at its dash angle while going back.
        tweener = transform.DOMove(_initPosition, _currentPhase.blueStateConfig.retreatSpeed, false)
            .SetEase(_currentPhase.blueStateConfig.retreatMoveCurve)
            .SetSpeedBased()
            .SetUpdate(UpdateType.Fixed);
        yield return tweener.WaitForCompletion();
        _rigidbody2D.freezeRotation = false;
        yield return new WaitForSeconds(_currentPhase.blueStateConfig.timeAfterRetreat);
    }

    private IEnumerator PauseState()
    {
        Playing = false;
        // Join and Disjoin need Playing to be false, so they only take effect while the minion
        // waits here or is otherwise outside an attack.
        yield return new WaitWhile(() => _paused);
        Playing = true;
    }

    private IEnumerator DeathState()
    {
        // Teardown depends on the state interrupted by death: the shield beam, the laser, the dash
        // rotation lock, or a finished join.
        if (_currentState == State.Green)
        {
            shieldRayAnimator.SetBool(AnimatorShieldRayBeam, false);
            otherMinion.DisableShield();
        }
        else if (_currentState == State.Purple)
        {
            laserAnimator.SetInteger(AnimatorStatus, 4);
            _laserShooting = false;
            _lastPlatformHit = null;
            laserCollider.enabled = false;
            LaserImpactParticlesEnabled(false);
        }
        else if (_currentState == State.Blue)
        {
            _rigidbody2D.freezeRotation = false;
        }
        else if (Joined)
        {
            Joined = false;
            _paused = false;
        }
        
        _currentState = State.Death;
        // Kills running position and rotation tweens, such as a dash or a join move, so they don't
        // fight the falling body.
        transform.DOKill();
        _rigidbody2D.velocity = Vector2.zero;
        // The body falls under gravity as a dynamic body and no longer deals touch damage, with
        // the health parameter set to -1 during the fall.
        _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody2D.gravityScale = 1.5f;
        _damageOnTouch.enabled = false;
        
        _animator.SetFloat(_leftMinion ? AnimatorMinionHealth2 : AnimatorMinionHealth1, -1);
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, -1);
        
        yield return new WaitForSeconds(1f);
        _animator.SetFloat(_leftMinion ? AnimatorMinionHealth2 : AnimatorMinionHealth1, 1);
        _animator.SetTrigger(_leftMinion ? AnimatorMinion2Explosion : AnimatorMinion1Explosion);
        FeedBackDeath();
        _rigidbody2D.velocity = Vector2.zero;
        // After the explosion the body goes kinematic with its collider off, so it stays in place
        // and can't be hit until ReviveState turns the collider back on.
        _rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        _collider2D.enabled = false;
        yield return new WaitForSeconds(_currentPhase.deathAndReviveStateConfig.timeBeforeRevive);
        
        // Revive waits while the main boss is in its Vulnerable state.
        yield return new WaitWhile(() => mainBoss.CurrentState == UnderseaBossController.State.Vulnerable);
        // This coroutine is the only one left after OnDeath's StopAllCoroutines. ReviveState
        // restarts StatesLoop.
        StartCoroutine(ReviveState());
    }

    private IEnumerator ReviveState()
    {
        _currentState = State.Revive;
        _currentPhase.reviveFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1f);
        // Undoes the death physics: no gravity, original mass, kinematic body, collider back on.
        // Then it moves back to the spawn pose.
        _rigidbody2D.gravityScale = 0;
        _rigidbody2D.mass = _initMass;
        _rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        _collider2D.enabled = true;
        _animator.SetTrigger(_leftMinion ? AnimatorMinion2Reset : AnimatorMinion1Reset);
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 0);
        var sequence = DOTween.Sequence();
        sequence.Append(transform
            .DOMove(_initPosition, _currentPhase.deathAndReviveStateConfig.goInitPosDuration, false)
            .SetEase(_currentPhase.deathAndReviveStateConfig.goInitPosCurve)
            .SetUpdate(UpdateType.Fixed));
        sequence.Join(transform
            .DORotate(Vector3.zero, _currentPhase.deathAndReviveStateConfig.goInitPosDuration)
            .SetEase(_currentPhase.deathAndReviveStateConfig.goInitPosCurve)
            .SetUpdate(UpdateType.Fixed));
        // Position and rotation tween together over goInitPosDuration. The explicit resets that
        // follow clear any leftover rotation or velocity.
        yield return sequence.WaitForCompletion();

        transform.rotation = Quaternion.identity;
        _rigidbody2D.rotation = 0;
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.angularVelocity = 0;
        // Health is refilled before Health.Revive, and touch damage comes back before the state
        // loop restarts.
        _health.CurrentHealth = _health.InitialHealth;
        _health.Revive();
        _damageOnTouch.enabled = true;
        StartCoroutine(StatesLoop());
    }

    private IEnumerator TotalDeathState()
    {
        // _currentState still holds the attack that was interrupted, so only that attack's effects
        // are torn down here. It is overwritten with TotalDeath only afterwards.
        if (_currentState == State.Green)
        {
            otherMinion.DisableShield();
        }
        else if (_currentState == State.Purple)
        {
            laserAnimator.SetInteger(AnimatorStatus, 3);
            _laserShooting = false;
            laserCollider.enabled = false;
            LaserImpactParticlesEnabled(false);
        }
        else if (_currentState == State.Blue)
        {
            _rigidbody2D.freezeRotation = false;
        }
        else if (Joined)
        {
            Joined = false;
            _paused = false;
        }
        
        _currentState = State.TotalDeath;
        transform.DOKill();
        // Unlike DeathState, the body stays dynamic with gravity and nothing restarts the loop, so
        // the minion falls and stays down.
        _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody2D.gravityScale = 1.5f;
        
        totalDeathFeedbacks?.PlayFeedbacks();
        yield return null;
    }

    /// <summary>
    /// Switches every impact particle system gathered in Awake together.
    /// </summary>
    private void LaserImpactParticlesEnabled(bool particlesEnabled)
    {
        foreach (var ps in _laserImpactParticles)
        {
            if (particlesEnabled)
            {
                ps.Play();
            }
            else
            {
                ps.Stop();
            }
        }
    }

    private void OnHit()
    {
        // Sends the health fraction to the Animator. For example, 30 of 120 health gives 0.25.
        _animator.SetFloat(_leftMinion ? AnimatorMinionHealth2 : AnimatorMinionHealth1, _health.CurrentHealth/(float)_health.InitialHealth);
    }

    /// <summary>
    /// Stops the state loop and any attack coroutine at once, so the attack never runs its own
    /// cleanup. DeathState does that cleanup instead.
    /// </summary>
    private void OnDeath()
    {
        StopAllCoroutines();
        StartCoroutine(DeathState());
    }

    #region AbilityInterface

    public void Play()
    {
        _paused = false;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void NextPhase()
    {
        // Only the index moves. NextState reads phasesConfig at this index, so there must be an
        // entry for it.
        _currentPhaseIndex += 1;
    }

    public void EnableShield()
    {
        var animatorId = _leftMinion ? AnimatorMinionShield2 : AnimatorMinionShield1;
        _animator.SetBool(animatorId, true);
        _currentPhase.greenStateConfig.disableShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.enableShieldFeedbacks?.PlayFeedbacks();
        // Enable and Disable share one tween id per minion, so each call kills the other's pending
        // callback. Enabling and then disabling within 0.15 seconds means the collider and
        // invulnerability never switch on.
        DOTween.Kill(animatorId);
        DOVirtual.DelayedCall(0.15f, () =>
        {
            shieldCollider.enabled = true;
            _health.Invulnerable = true;
        }).SetId(animatorId);
    }

    public void DisableShield()
    {
        var animatorId = _leftMinion ? AnimatorMinionShield2 : AnimatorMinionShield1;
        _animator.SetBool(animatorId, false);
        _currentPhase.greenStateConfig.enableShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.disableShieldFeedbacks?.PlayFeedbacks();
        DOTween.Kill(animatorId);
        DOVirtual.DelayedCall(0.15f, () =>
        {
            shieldCollider.enabled = false;
            _health.Invulnerable = false;
        }).SetId(animatorId);
    }

    public void Join()
    {
        // Refused while attacking, already joined, dead or mid-move. In practice it runs only
        // while the minion is paused.
        if (Playing || Joined || !_health.IsAlive || _joinSequence != null && _joinSequence.IsPlaying())
        {
            return;
        }
        // The minion becomes untouchable and invulnerable at full health for the whole join.
        // Disjoin turns the collider back on only when its move finishes.
        _collider2D.enabled = false;
        _health.CurrentHealth = _health.InitialHealth;
        shieldRenderer.enabled = false;
        _health.Invulnerable = true;
        
        _animator.SetFloat(_leftMinion ? AnimatorMinionHealth2 : AnimatorMinionHealth1, 1);
        _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 7);
        _animator.SetTrigger(_leftMinion ? AnimatorMinion2Reset : AnimatorMinion1Reset);
        _currentPhase.joinConfig.startFeedbacks?.PlayFeedbacks();
        AttacksCounter = 0;
        
        // The distance to joinPoint is measured now and mirrored around joinParent's x. For
        // example, 3 units on the left side with joinParent at x 0 gives x = -3, with the body
        // turned to -90°.
        var x = Vector2.Distance(transform.position, joinPoint.position);
        var y = joinParent.position.y;
        float angle;
        if (InLeftSide)
        {
            x = joinParent.position.x - x;
            angle = -90;
        }
        else
        {
            x = joinParent.position.x + x;
            angle = 90;
        }
        
        // The rotation runs beside the sequence, not inside it, so it uses its own delay and is
        // not tracked by _joinSequence.
        transform.DORotate(new Vector3(0,0,angle), _currentPhase.joinConfig.rotationDuration, RotateMode.Fast)
            .SetEase(_currentPhase.joinConfig.rotationCurve)
            .SetDelay(_currentPhase.joinConfig.rotationDelay)
            .SetUpdate(UpdateType.Fixed);
        
        // Steps run in order: delay, vertical move to joinParent's height, delay, horizontal move,
        // status 8 and PreJoined, a 1.05 second hold, then Joined.
        _joinSequence = DOTween.Sequence();
        _joinSequence.SetUpdate(UpdateType.Fixed);
        _joinSequence.AppendInterval(_currentPhase.joinConfig.goVerticalDelay);
        _joinSequence.Append(transform.DOMoveY(y, _currentPhase.joinConfig.goVerticalDuration)
            .SetEase(_currentPhase.joinConfig.goVerticalCurve));
        _joinSequence.AppendInterval(_currentPhase.joinConfig.goHorizontalDelay);
        _joinSequence.Append(transform.DOMoveX(x, _currentPhase.joinConfig.goHorizontalDuration)
            .SetEase(_currentPhase.joinConfig.goHorizontalCurve));
        _joinSequence.AppendCallback(() =>
        {
            _animator.SetInteger(_leftMinion ? AnimatorMinion2Status : AnimatorMinion1Status, 8);
            PreJoined = true;
        });
        _joinSequence.AppendInterval(1.05f);
        _joinSequence.AppendCallback(() =>
        {
            _currentPhase.joinConfig.endFeedbacks?.PlayFeedbacks();
            PreJoined = false;
            Joined = true;
        });
    }

    public void Disjoin()
    {
        // Refused while attacking, not joined, dead or mid-move.
        if (Playing || !Joined || !_health.IsAlive || _joinSequence != null && _joinSequence.IsPlaying())
        {
            return;
        }

        _currentPhase.disjoinConfig.startFeedbacks?.PlayFeedbacks();
        _animator.SetTrigger(_leftMinion ? AnimatorMinion2Reset : AnimatorMinion1Reset);
        shieldRenderer.enabled = true;
        _health.Invulnerable = false;
        
        // The rotation snaps to identity first, so the tween to zero that follows only adds a
        // delay and an ease over no angle.
        transform.rotation = Quaternion.identity;
        transform.DORotate(Vector3.zero, _currentPhase.disjoinConfig.rotationDuration)
            .SetEase(_currentPhase.disjoinConfig.rotationCurve)
            .SetDelay(_currentPhase.disjoinConfig.rotationDelay)
            .SetUpdate(UpdateType.Fixed);

        _joinSequence = DOTween.Sequence();
        _joinSequence.SetUpdate(UpdateType.Fixed);
        // The reverse of Join: horizontal move first, then vertical, both back to the saved spawn
        // position.
        _joinSequence.AppendInterval(_currentPhase.disjoinConfig.goHorizontalDelay);
        _joinSequence.Append(transform.DOMoveX(_initPosition.x, _currentPhase.disjoinConfig.goHorizontalDuration)
            .SetEase(_currentPhase.disjoinConfig.goHorizontalCurve));
        _joinSequence.AppendInterval(_currentPhase.disjoinConfig.goVerticalDelay);
        _joinSequence.Append(transform.DOMoveY(_initPosition.y, _currentPhase.disjoinConfig.goVerticalDuration)
            .SetEase(_currentPhase.disjoinConfig.goVerticalCurve));
        _joinSequence.AppendCallback(
            () =>
            {
                _collider2D.enabled = true;
                _currentPhase.disjoinConfig.endFeedbacks?.PlayFeedbacks();
                Joined = false;
            });
    }

    /// <summary>
    /// Used from outside to skip the rest of a death sequence and revive at once.
    /// </summary>
    public void Revive()
    {
        StopAllCoroutines();
        StartCoroutine(ReviveState());
    }

    public void TotalDeath()
    {
        StopAllCoroutines();
        StartCoroutine(TotalDeathState());
    }

    #endregion

    private void FeedBackDeath()
    {
        // Plays the explosion and stops every looping attack feedback of the current phase, since
        // an interrupted attack never stops its own.
        _currentPhase.explosionFeedbacks?.PlayFeedbacks();
        _currentPhase.greenStateConfig.shootShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.stopShootShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.enableShieldFeedbacks?.StopFeedbacks();
        _currentPhase.greenStateConfig.disableShieldFeedbacks?.StopFeedbacks();
        _currentPhase.blueStateConfig.chargeShotFeedbacks?.StopFeedbacks();
        _currentPhase.blueStateConfig.shotFeedbacks?.StopFeedbacks();
        _currentPhase.purpleStateConfig.laserPointingFeedbacks?.StopFeedbacks();
        _currentPhase.purpleStateConfig.laserShotFeedbacks?.StopFeedbacks();
    }

    #region EditorUtils

    /// <summary>
    /// The leading "--NONE--" entry fails Enum.TryParse, which turns the debug override off and
    /// hides the phase dropdown through ValidState.
    /// </summary>
    private List<string> StatesValues()
    {
        var values = Enum.GetNames(typeof(State)).ToList();
        values.Insert(0, "--NONE--");
        return values;
    }

    private List<string> PhasesValues()
    {
        // Lists each phase index as a string. NextState parses the chosen one with int.Parse.
        return phasesConfig
            .Select((config, i) => i.ToString())
            .ToList();
    }

    private bool ValidState()
    {
        return Enum.TryParse<State>(forceState, out _);
    }

    #endregion
    
    /// <summary>
    /// Green, Purple and Blue are the attacks NextState picks from. The others are entered only by
    /// the flow code.
    /// </summary>
    public enum State
    {
        Spawn,
        Green,
        Purple,
        Blue,
        Pause,
        Death,
        Revive,
        TotalDeath
    }
    
    /// <summary>
    /// Times are seconds for WaitForSeconds. lookRotationSpeed is in degrees per second, used by
    /// FixedUpdate while turning toward the partner.
    /// </summary>
    [Serializable]
    private class GreenStateConfig
    {
        [Header("Settings")]
        public float lookRotationSpeed;
        public float timeBeforeShield;
        public float duration;
        public float timeAfterShield;
        
        [Header("Feedbacks")]
        public MMFeedbacks shootShieldFeedbacks;
        public MMFeedbacks stopShootShieldFeedbacks;
        public MMFeedbacks enableShieldFeedbacks;
        public MMFeedbacks disableShieldFeedbacks;
    }
    
    /// <summary>
    /// The laser reach and hit layers are read every frame by Update. The timing fields cover one
    /// shot, and the shot repeats numberOfShoot times.
    /// </summary>
    [Serializable]
    private class PurpleStateConfig
    {
        [Header("Settings")]
        public float lookRotationSpeed;
        public LayerMask laserHitLayers;
        public float laserMaxDistance;
        public float timeBeforePointing;
        public int numberOfShoot;
        public float laserPointingLowDuration;
        public float laserPointingFastDuration;
        public float pointingRotationLowSpeed;
        public float pointingRotationFastSpeed;
        public float laserShootingDuration;
        public float shootingRotationSpeed;
        public float laserDisappearDuration;
        public float timeAfterDisappear;
        
        [Header("Feedbacks")]
        public MMFeedbacks laserPointingFeedbacks;
        public MMFeedbacks laserShotFeedbacks;
        public MMFeedbacks laserEndShootFeedbacks;
    }

    /// <summary>
    /// shotSpeed and retreatSpeed are units per second because both tweens are speed-based.
    /// shotMaxDistance is the farthest the dash can go when the collider cast finds nothing.
    /// </summary>
    [Serializable]
    private class BlueStateConfig
    {
        [Header("Settings")]
        public float lookRotationSpeed;
        public float timeBeforeAim;
        public float aimDuration;
        public float aimRotationSpeed;
        public float timeBeforeGhost;
        public float timeBeforeShot;
        public LayerMask shotHitLayers;
        public Ease shotMoveCurve;
        public float shotMaxDistance;
        public float shotSpeed;
        public float timeBetweenDamageTrail;
        public float timeBeforeRetreat;
        public Ease retreatMoveCurve;
        public float retreatSpeed;
        public float timeAfterRetreat;
        
        [Header("Feedbacks")]
        public MMFeedbacks chargeShotFeedbacks;
        public MMFeedbacks shotFeedbacks;
        public MMFeedbacks impactFeedbacks;
    }
    
    /// <summary>
    /// timeBeforeRevive is counted after the explosion and before the wait on the main boss.
    /// goInitPosDuration times both the move and the rotation back to the spawn pose.
    /// </summary>
    [Serializable]
    private class DeathAndReviveStateConfig
    {
        [Header("Settings")]
        public float timeBeforeRevive;
        public Ease goInitPosCurve;
        public float goInitPosDuration;
    }

    /// <summary>
    /// The same shape serves Join and Disjoin. Join moves vertically then horizontally and Disjoin
    /// does the reverse, each with its own delay before every leg.
    /// </summary>
    [Serializable]
    private class JoinConfig
    {
        [Header("Settings")]
        public Ease rotationCurve;
        public float rotationDelay;
        public float rotationDuration;
        public Ease goVerticalCurve;
        public float goVerticalDelay;
        public float goVerticalDuration;
        public Ease goHorizontalCurve;
        public float goHorizontalDelay;
        public float goHorizontalDuration;
        
        [Header("Feedbacks")]
        public MMFeedbacks startFeedbacks;
        public MMFeedbacks endFeedbacks;
    }
}
