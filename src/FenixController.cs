/*
 * Runs a multi-floor boss fight as a chain of coroutines, with Decide as the hub: StartBoss
 * launches the intro, and every state coroutine ends by calling Decide. Decide either inserts an
 * idle pause, picks the next attack from usage counters, or starts a floor change once health
 * drops below the current room's threshold. Per-floor positions, speeds, counts and prefabs all
 * come from the FenixRoomController held in _currentRoom, and only the floor change moves on to
 * the next room. Health is set to twice the difficulty value, and falling to that value stops the
 * attack cycle; the ending sequence then waits for the public ResumeDemo. The player is reached
 * through the static KingVariables fields for its forces, position, wind and death state.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using Unity.Mathematics;
using UnityEngine;
using MoreMountains.Tools;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class FenixController : IController
{
    /// <summary>
    /// Debug override for the attack choice. Any value above zero replaces the pick in Decide, and
    /// NextState returns it directly when it lies between 1 and 4. Those numbers start Wings,
    /// Swoop, Feathers and Projectiles, in that order. Zero keeps the counter-based rotation.
    /// </summary>
    [NaughtyAttributes.BoxGroup("Debug Settings"), SerializeField] private int forceState;

    /// <summary>
    /// Per-difficulty health values. Start gives the boss twice the chosen value and stores the
    /// value itself in _initialHealth. So the chosen number is the amount of health spent in
    /// attacks and floor changes before the ending sequence begins.
    /// </summary>
    [NaughtyAttributes.BoxGroup("Health Settings"), SerializeField] private int easyHealth;
    [NaughtyAttributes.BoxGroup("Health Settings"), SerializeField] private int normalHealth;
    [NaughtyAttributes.BoxGroup("Health Settings"), SerializeField] private int hardHealth;

    /// <summary>
    /// Seconds that Spawn waits after starting the intro animation, before the first Decide.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float introTime;

    /// <summary>
    /// Length of the pause that Idle inserts between consecutive attacks.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float idleTime;

    /// <summary>
    /// Wings waits this and waitIntroTimeWaves back to back before waves and wind start, so the
    /// effective delay is their sum.
    /// </summary>
    [SerializeField, BoxGroup("Timings")]
    private float enterWavesTime;

    /// <summary>
    /// Wait after the wind stops in Wings; ResumeDemoCoroutine also waits this long before starting
    /// Dead.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float exitWavesTime;
    
    [SerializeField, BoxGroup("Timings")] private float waitIntroTimeWaves;
    
    /// <summary>
    /// Wait in Projectiles after the warning and the status change, before the first burst is
    /// fired.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float bulletHellEnterTime;

    /// <summary>
    /// Last wait of Projectiles, after the particles are hidden and before Decide is called.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float bulletHellExitTime;
    
    /// <summary>
    /// Pause after the final burst, before the projectile particles are switched off.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float bulletHellWaitAfterAttackTime;

    /// <summary>
    /// How long Lava keeps the floor-change animation and feedbacks running at the floor center
    /// before resetting the animator status.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float phaseChangeTime;

    /// <summary>
    /// Delay between the end of the floor-change animation and the start of the rock pattern.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float timeBetweenAnimationAndFirstRock;

    /// <summary>
    /// Delay between starting the rocks and the boss's first flight across the room during Lava.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float timeBetweenRocksStartAndFirstPhoenixAttack;

    /// <summary>
    /// How long the indicator stays visible at the start of each Lava flight while the boss holds
    /// still at its start point.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private float timeWithIndicatorVisible;

    /// <summary>
    /// Position the player is moved to near the end of Dead.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private Transform deadPoint;

    /// <summary>
    /// Enabled before each Lava flight and disabled when the boss starts moving.
    /// </summary>
    [SerializeField, BoxGroup("Timings")] private GameObject indicadorInterfase;

    /// <summary>
    /// Floors in the order they are used. The index only advances inside Lava, and Decide only
    /// starts Lava while another room exists. Start reads the first entry, so the array needs at
    /// least one room.
    /// </summary>
    [SerializeField, ReorderableList, BoxGroup("Rooms")]
    private FenixRoomController[] rooms;

    /// <summary>
    /// Values stored in _currentState. The int values of Idle to Feathers (1 to 4) also serve as
    /// the keys of statesCount, and NextState hands those keys back as attack numbers: key 1 starts
    /// Wings, key 2 Swoop, key 3 Feathers and key 4 Projectiles.
    /// </summary>
    private enum State
    {
        Spawn,
        Idle,
        Wings,
        Swoop,
        Feathers,
        Projectiles,
        Lava,
        Dead,
    }

    /// <summary>
    /// Decide reads this only to tell whether the coroutine that just ended was Idle; any other
    /// value sends the boss to Idle first.
    /// </summary>
    private State _currentState;

    /// <summary>
    /// How many times each attack number has been chosen. NextState only draws from the lowest
    /// counts, so across each run of four unforced picks every attack appears exactly once.
    /// </summary>
    private Dictionary<int, int> statesCount = new Dictionary<int, int>();
    /// <summary>
    /// Holds the most recently started Idle or attack coroutine; Spawn, Lava and the ending
    /// coroutines are started without being stored here.
    /// </summary>
    private Coroutine _currentStateCoroutine;
    /// <summary>
    /// Attack number returned by the previous unforced NextState call. It starts at 0, which is not
    /// a key, so the very first pick is never rejected.
    /// </summary>
    private int _lastState;

    #region Animations

    /// <summary>
    /// Status and roomStatus hash the same parameter name and so hold the same id. Status drives
    /// the boss, interphase and lava platform animators, and roomStatus drives the room particles.
    /// </summary>
    private static readonly int Status = Animator.StringToHash("status");
    private static readonly int BendMultiplier = Animator.StringToHash("BendMultiplier");
    private static readonly int roomStatus = Animator.StringToHash("status");
    /// <summary>
    /// Read from the player's animator in WingsWind to pause the wind while the player is hurt.
    /// </summary>
    private static readonly int KingAnimatorHurt = Animator.StringToHash("Hurt");

    #endregion

    private Animator _animator;
    private Animator _lavaAnimator;
    
    public bool _bossStart;

    #region Lava Settings

    /// <summary>
    /// The platform is sent to path index _currentRoomIndex + 1 during each floor change, and its
    /// Animator is cached in Awake for LavaBurstCoroutine.
    /// </summary>
    [SerializeField] private MovingPlatform lavaMovingPlatform;
    /// <summary>
    /// Lava trails switched on by Swoop (the large one) and Feathers (the small one). Both
    /// deactivateLavaTrail and Dead turn them off.
    /// </summary>
    [SerializeField] private GameObject FloorLavaTrail,FloorLavaTrailSmall;

    #endregion

    #region Feedbacks

    /// <summary>
    /// Swoop and Feathers play a first-variant feedback for the starting side before their warning
    /// wait. The plain variants play on every swoop pass, or between feather passes for the side
    /// the next pass starts from. Projectiles and Wings call Initialization before playing their
    /// feedbacks.
    /// </summary>
    [SerializeField] private MMFeedbacks interPhaseFeedbacks,interPhaseFlightFeedbacksRight,interPhaseFlightFeedbacksLeft,firstSwoopLeftFeedbacks,swoopLeftFeedbacks,firstSwoopRightFeedbacks,
        swoopRightFeedbacks,featherLeftFeedbacks,firstFeatherLeftFeedbacks,featherRightFeedbacks,firstFeatherRightFeedbacks,
        bulletHellLeftFeedbacks,bulletHellRightFeedbacks,wavesFeedbacks,deathFeedbacks,FB_KingisDead,
        demoActivateFungusFeedbacks,endBossEventFeedbacks;

    #endregion

    // Interphase variables
    private bool _nextFloorReached, _featherLeft, _featherRight;

    // Current Room variables
    private int _currentRoomIndex;
    /// <summary>
    /// Always equals rooms[_currentRoomIndex]: Start sets it for index 0, and Lava sets it again
    /// right after advancing the index. Every attack reads its positions and tuning from it.
    /// </summary>
    private FenixRoomController _currentRoom;

    // Health variables
    private int _initialHealth, _currentHealth;

    /// <summary>
    /// Particle animators for the bullet-hell attack and the room, plus the interphase animator
    /// that Lava sets to 1 during flights and back to 0 on the new floor.
    /// </summary>
    [SerializeField] private Animator projectileParticles, roomParticles, interfaseAni;

    /// <summary>
    /// Every projectile spawns at this object's position, whichever side the boss starts from.
    /// </summary>
    [SerializeField] private GameObject bulletHellInstantiatePoint;

    /// <summary>
    /// The three warning times are waits between an attack's first feedback and its movement or
    /// animation. timeBetweenSwoops is the pause after each swoop pass.
    /// </summary>
    [SerializeField] private float swoopWarningTime, featherWarningTime, bulletHellwarningTime, timeBetweenSwoops;
    
    /// <summary>
    /// During Lava the camera follows only this target; the player's camera target is restored
    /// afterwards.
    /// </summary>
    [SerializeField] private GameObject interphaseCameraTarget;

    /// <summary>
    /// Scene loaded at the end of ResumeDemoCoroutine when GameManager's isDemoForge flag is set.
    /// </summary>
    [SerializeField] private string endDemoSceneName;

    /// <summary>
    /// Enabled seven seconds after ResumeDemoCoroutine starts Dead.
    /// </summary>
    [SerializeField] private GameObject _powerfragment;
    public bool isDemo;
    
    /// <summary>
    /// Rocks spawned by the current ThrowRocksCoroutine pattern. Lava destroys the non-null entries
    /// after stopping that coroutine.
    /// </summary>
    private GameObject[] _rocks;
    
    
    
    /// <summary>
    /// Registers the four attack keys with zero counts; NextState only ever chooses among keys that
    /// are present here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();
        // Cached once so that LavaBurstCoroutine can drive the platform's animator.
        _lavaAnimator = lavaMovingPlatform.GetComponent<Animator>();

        statesCount[(int)State.Idle] = 0;
        statesCount[(int)State.Wings] = 0;
        statesCount[(int)State.Swoop] = 0;
        statesCount[(int)State.Feathers] = 0;
    }

    /// <summary>
    /// Sets boss health to twice the difficulty value and stores the value itself. Example: Normal
    /// with normalHealth 300 gives 600 health and _initialHealth 300. Decide then stops attacking
    /// at 300, and the floor thresholds are measured over the 300 points above that. A difficulty
    /// outside the three cases leaves both health and _initialHealth unchanged.
    /// </summary>
    protected override void Start()
    {
        //Difficulty variables
        switch (GameManager.Instance._difficulty)
        {
            case Difficulty.Easy:
                this.health.InitialHealth = easyHealth * 2;
                this.health.MaximumHealth = easyHealth * 2;
                this.health.CurrentHealth = easyHealth * 2;
                _initialHealth = easyHealth;
                break;
            case Difficulty.Normal:
                this.health.InitialHealth = normalHealth * 2;
                this.health.MaximumHealth = normalHealth * 2;
                this.health.CurrentHealth = normalHealth * 2;
                _initialHealth = normalHealth;
                break;
            case Difficulty.Hard:
                this.health.InitialHealth = hardHealth * 2;
                this.health.MaximumHealth = hardHealth * 2;
                this.health.CurrentHealth = hardHealth * 2;
                _initialHealth = hardHealth;
                break;
        }

        //First floor variables
        _currentRoom = rooms[_currentRoomIndex];
        
        // A saved completion key makes the end-of-boss feedbacks play as soon as the object
        // starts.
        if (ESAsync.KeyExists("FenixDone"))
        {
            endBossEventFeedbacks.PlayFeedbacks();
        }
    }

    /// <summary>
    /// Checked every frame regardless of the boss state. It plays the player-death event whenever
    /// the player's condition is Dead and TotalDie is set.
    /// </summary>
    protected override void Update()
    {
        if (CharacterStates.CharacterConditions.Dead == KingVariables._Character.ConditionState.CurrentState && KingVariables._Character.TotalDie)
        {
            FB_KingisDead?.GetComponent<EventOnKingDie>().PlayFeedback();
        }
    }

    #region Coroutines

    /// <summary>
    /// Called at the end of Spawn, Idle, every attack and Lava, so a single main chain of states
    /// runs at a time. The order of checks matters. The half-health check comes first. Then any
    /// state other than Idle is routed to Idle. Only after an Idle does the method consider a floor
    /// change or pick an attack.
    /// </summary>
    private void Decide()
    {
        _animator.SetInteger(Status, 0);

        // Health at or below the stored value ends the attack cycle: the boss turns invulnerable
        // and DemoCoroutine runs. Nothing in that ending path calls Decide again.
        if(health.CurrentHealth <= _initialHealth)
        {
            health.Invulnerable = true;
            StartCoroutine(DemoCoroutine());

            return;

        }
        // Every attack returns here with its own state still set, so attacks are always separated
        // by one Idle pause.
        if (_currentState != State.Idle)
        {
            _currentStateCoroutine = StartCoroutine(Idle());
        }
        else
        {
            // Switches floors while a next room exists and the health above the ending value has
            // dropped to the room's percentage of its full range. With 600 total, 300 stored and
            // NextFloorHealthPercent 66, the right side is 300 * 66 / 100 = 198, so Lava starts
            // once health is 498 or less. A percentage of 0 or below disables the switch for that
            // room.
            if (_currentRoomIndex + 1 < rooms.Length && _currentRoom.NextFloorHealthPercent > 0 && health.CurrentHealth - _initialHealth <= (health.InitialHealth - _initialHealth) * _currentRoom.NextFloorHealthPercent / 100)
            {
                StartCoroutine(Lava());

                return;
            }

            // NextState returns 1 to 4, and the switch below maps them to Wings, Swoop, Feathers
            // and Projectiles.
            var nextState = NextState();

            // A forced value also bypasses the counters, since NextState returned it without
            // counting.
            if (forceState > 0)
            {
                nextState = forceState;
            }

            switch (nextState)
            {
                case 1:
                    _currentStateCoroutine = StartCoroutine(Wings());
                    break;

                case 2:
                    _currentStateCoroutine = StartCoroutine(Swoop());
                    break;

                case 3:
                    _currentStateCoroutine = StartCoroutine(Feathers());
                    break;

                case 4:
                    _currentStateCoroutine = StartCoroutine(Projectiles());
                    break;
            }
        }
    }
    
    /// <summary>
    /// Entry point of the fight. Nothing else in this class starts Spawn, so the Decide chain only
    /// begins after this call.
    /// </summary>
    public void StartBoss()
    {
        StartCoroutine(Spawn());
        _bossStart = true;
    }

    /// <summary>
    /// For the duration of the fight, the level is set to reload on player death and the dark
    /// portal is disallowed; Dead sets both back.
    /// </summary>
    private IEnumerator Spawn()
    {
        _currentState = State.Spawn;

        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        _animator.SetInteger(Status, 1);

        yield return new WaitForSeconds(introTime);

        // The state is still Spawn here, so Decide sends the boss to Idle before the first attack.
        Decide();
    }

    /// <summary>
    /// Setting the state to Idle before waiting is what makes the next Decide choose an attack or a
    /// floor change rather than another Idle.
    /// </summary>
    private IEnumerator Idle()
    {
        _currentState = State.Idle;

        _animator.SetInteger(Status, 0);

        yield return new WaitForSeconds(idleTime);

        Decide();
    }
    #endregion
    #region Wings
    /// <summary>
    /// Puts the boss at the floor center and waits through the entrance. It then runs the wave
    /// spawner and the wind pusher side by side for WingsWavesTimeBetween * WingsWavesAmount
    /// seconds. For example, 0.5 * 6 = 3 seconds, which matches the spawner's own loop length.
    /// </summary>
    private IEnumerator Wings()
    {
        _currentState = State.Wings;
        
        transform.position = _currentRoom.FloorCenter.position;
        _animator.SetInteger(Status, 5);
        wavesFeedbacks?.Initialization();
        wavesFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(enterWavesTime);
        yield return new WaitForSeconds(waitIntroTimeWaves);
        roomParticles.SetInteger(roomStatus, 1);
        var windCoroutine = StartCoroutine(WingsWind());
        var windInstCoroutine = StartCoroutine(windInstantiate());
        yield return new WaitForSeconds(_currentRoom.WingsWavesTimeBetween * _currentRoom.WingsWavesAmount);
        // Both helpers are stopped explicitly, because WingsWind loops forever and would otherwise
        // keep pushing the player.
        StopCoroutine(windInstCoroutine);
        StopCoroutine(windCoroutine);

        // The player's wind state is cleared after the pusher stops so that it does not stay
        // applied during the exit.
        KingVariables._Character.StopWind();
        _animator.SetInteger(Status, 6);
        roomParticles.SetInteger(roomStatus, 0);
        yield return new WaitForSeconds(exitWavesTime);

        Decide();
    }
    /// <summary>
    /// Each step spawns one wave at the left point and one at the right point, then waits
    /// WingsWavesTimeBetween. The left wave is rotated 180 degrees about z relative to the right
    /// one.
    /// </summary>
    private IEnumerator windInstantiate()
    {
        var leftRot = Quaternion.AngleAxis(180, Vector3.forward);
        
        for (int i = 0; i < _currentRoom.WingsWavesAmount; i++)
        {
            Instantiate(_currentRoom.WingsWavePrefab, _currentRoom.WingsWaveLeftPoint.position, leftRot);
            Instantiate(_currentRoom.WingsWavePrefab, _currentRoom.WingsWaveRightPoint.position, Quaternion.identity);

            yield return new WaitForSeconds(_currentRoom.WingsWavesTimeBetween);
        }
        yield return null;
    }

    /// <summary>
    /// Runs every frame until Wings stops it. While the player's hurt flag is set it only yields.
    /// Otherwise, if the player's applied horizontal force is below 10 in magnitude, it adds a push
    /// pointing away from the boss's x position.
    /// </summary>
    private IEnumerator WingsWind()
    {
        while (true)
        {
            if (KingVariables._kingAnimator.GetBool(KingAnimatorHurt))
            {
                yield return null;
            }
            else
            {
                if (Mathf.Abs(KingVariables._corgiController.ForcesApplied.x) < 10)
                {
                    Vector2 windDirection;

                    // A player left of the boss gets a negative x push; a player right of or level
                    // with the boss gets a positive one. With WingsWavesWindForce 600, deltaTime
                    // 0.016 and timeScale 1, the push is 9.6 per frame.
                    if (KingVariables._theKing.transform.position.x < transform.position.x)
                    {
                        windDirection = Vector2.right * -(_currentRoom.WingsWavesWindForce *
                                                          Time.deltaTime * Time.timeScale);
                    }
                    else
                    {
                        windDirection = Vector2.right * (_currentRoom.WingsWavesWindForce * Time.deltaTime *
                                                         Time.timeScale);
                    }

                    KingVariables._corgiController.AddForce(windDirection);

                    // The character's wind state is set only while grounded. In the air the force
                    // is still added, but the wind state is cleared.
                    if (KingVariables._corgiController.State.IsGrounded)
                    {
                        KingVariables._Character.ApplyWind(windDirection.x);
                    }
                    else
                    {
                        KingVariables._Character.StopWind();
                    }
                }

                yield return null;        
            }
        }
    }
    #endregion

    #region Swoop
    /// <summary>
    /// Runs SwoopAmount passes that alternate sides, starting from a random side. Each pass
    /// teleports to that side's start point and dives straight to the middle point. It then keeps
    /// moving along its tilted right axis until it passes the final point's x, while SwoopRotation
    /// levels the boss out.
    /// </summary>
    private IEnumerator Swoop()
    {
        _currentState = State.Swoop;
        //Start position: -1 Left, 1 Right
        int direction = Random.value > 0.5f ? 1 : -1;

        if (direction < 0)
        {
            firstSwoopLeftFeedbacks?.PlayFeedbacks();
        }
        else
        {
            firstSwoopRightFeedbacks?.PlayFeedbacks();
        }


        yield return new WaitForSeconds(swoopWarningTime);

        for (var i = 0; i < _currentRoom.SwoopAmount; i++)
        {
            Vector3 initialPosition;
            var localScale = transform.localScale;

            Vector3 middlePosition;
            Vector3 finalPosition;

            // direction < 0 means this pass starts from the left points. It is then overwritten
            // with this pass's travel sign (+1, rightward), which also makes the next pass start
            // from the right.
            if (direction < 0)
            {
                initialPosition = _currentRoom.SwoopInitLeftPoint.position;
                middlePosition = _currentRoom.SwoopMiddleLeftPoint.position;
                finalPosition = _currentRoom.SwoopFinalLeftPoint.position;

                direction = 1;

                localScale.x = Mathf.Abs(transform.localScale.x);
                
                swoopLeftFeedbacks?.PlayFeedbacks();
            }
            else
            {
                initialPosition = _currentRoom.SwoopInitRightPoint.position;
                middlePosition = _currentRoom.SwoopMiddleRightPoint.position;
                finalPosition = _currentRoom.SwoopFinalRightPoint.position;

                direction = -1;

                localScale.x = -Mathf.Abs(transform.localScale.x);
                
                swoopRightFeedbacks?.PlayFeedbacks();
            }

            transform.localScale = localScale;

            transform.position = initialPosition;

            // One frame passes at the start point with the new scale before the trail, animation
            // and tilt are applied.
            yield return null;


            FloorLavaTrail.SetActive(true);
            _animator.SetInteger(Status, 11);
            _animator.SetFloat(BendMultiplier, 2);

            // Tilts the boss so that its right axis, times the travel sign, points at the middle
            // point. Example: from an unrotated start 4 units left of and 3 units above the middle
            // point, travelling right, the angle is about -36.9 degrees.
            transform.rotation = Quaternion.AngleAxis(
                Vector3.SignedAngle(transform.right * direction, middlePosition - transform.position, Vector3.forward),
                Vector3.forward);

            // MoveTowards lands exactly on the target once it is within one step, so the distance
            // reaches 0 and the loop ends.
            while (!Mathf.Approximately(Vector3.Distance(transform.position, middlePosition), 0))
            {
                transform.position = Vector3.MoveTowards(transform.position, middlePosition,
                    _currentRoom.SwoopSpeed * Time.deltaTime);

                yield return null;
            }

            // Started without being stored. It eases the tilt back to no rotation while the loop
            // below moves along transform.right, so the path curves from the dive angle into level
            // flight.
            StartCoroutine(SwoopRotation());

            // Ends as soon as x passes finalPosition.x in the travel direction; y is not checked.
            while ((direction > 0 && transform.position.x < finalPosition.x) ||
                   (direction < 0 && transform.position.x > finalPosition.x))
            {
                transform.position +=
                    transform.right * (_currentRoom.SwoopSpeed * direction * Time.deltaTime);

                yield return null;
            }

            yield return new WaitForSeconds(timeBetweenSwoops);
        }

        // The large trail goes off one second later through deactivateLavaTrail(0), while Decide
        // runs immediately.
        _animator.SetInteger(Status, 0);
        StartCoroutine(deactivateLavaTrail(0));
        Decide();
    }

    /// <summary>
    /// Turns by at most SwoopRotationSpeed degrees per second toward no rotation, then sets the
    /// animator status and snaps the rotation exactly to identity.
    /// </summary>
    private IEnumerator SwoopRotation()
    {
        while (transform.rotation != Quaternion.identity)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity,
                _currentRoom.SwoopRotationSpeed * Time.deltaTime);

            yield return null;
        }

        _animator.SetInteger(Status, 2);
        transform.rotation = quaternion.identity;
    }
    /// <summary>
    /// An argument of 0 selects the large trail left by Swoop, and any other value the small trail
    /// left by Feathers. Either one is switched off after one second.
    /// </summary>
    private IEnumerator deactivateLavaTrail(int i)
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            FloorLavaTrail.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(1f);
            FloorLavaTrailSmall.SetActive(false);
        }
    }
    #endregion

    #region Feathers

    /// <summary>
    /// Flies FeathersFlightsAmount horizontal passes between the room's two feather points,
    /// reversing direction each time. Feathers drop while the boss is inside the throw window, and
    /// the small lava trail stays on until the passes end.
    /// </summary>
    private IEnumerator Feathers()
    {
        _currentState = State.Feathers;

        _animator.SetInteger(Status, 7);

        var localScale = transform.localScale;

        Vector3 init;
        Vector3 final;

        // The flags record which side the current pass starts from, so that the feedback played
        // before the next pass names the opposite side.
        if (Random.value > 0.5f)
        {
            init = _currentRoom.FeathersLeftPoint.position;
            final = _currentRoom.FeathersRightPoint.position;

            localScale.x = Mathf.Abs(transform.localScale.x);
            
            firstFeatherLeftFeedbacks?.PlayFeedbacks();
            _featherRight = false;
            _featherLeft = true;
        }
        else
        {
            init = _currentRoom.FeathersRightPoint.position;
            final = _currentRoom.FeathersLeftPoint.position;

            localScale.x = -Mathf.Abs(transform.localScale.x);
            
            firstFeatherRightFeedbacks?.PlayFeedbacks();
            _featherRight = true;
            _featherLeft = false;
        }

        transform.localScale = localScale;

        transform.position = init;

        // One frame passes at the start point before the small lava trail appears and the warning
        // wait begins.
        yield return null;

        FloorLavaTrailSmall.SetActive(true);
        yield return new WaitForSeconds(featherWarningTime);

        for (int i = 0; i < _currentRoom.FeathersFlightsAmount; i++)
        {
            // A new dropper is started for each pass. It is stopped when the pass reaches its end
            // point, even if it is still waiting for the window.
            var feathersCoroutine = StartCoroutine(ThrowFeathers());

            // Only x is compared; MoveTowards arrives exactly at final, so the loop ends there.
            while (!Mathf.Approximately((transform.position - final).x, 0))
            {
                transform.position = Vector3.MoveTowards(transform.position, final,
                    _currentRoom.FeathersSpeed * Time.deltaTime);

                yield return null;
            }

            StopCoroutine(feathersCoroutine);

            // Swapping the two ends makes the next pass retrace the same route in reverse.
            var temp = init;
            init = final;
            final = temp;

            yield return new WaitForSeconds(_currentRoom.TimeBetweenFeatherAttacks);

            // Facing is flipped by negating scale.x after the pause, ready for the return pass.
            localScale = transform.localScale;
            localScale.x = -transform.localScale.x;
            transform.localScale = localScale;

            // No side feedback follows the last pass, because no further pass comes after it.
            if(i != _currentRoom.FeathersFlightsAmount-1)
            {
                if (_featherRight)
                {
                    featherLeftFeedbacks?.PlayFeedbacks();
                    _featherRight = false;
                    _featherLeft = true;
                }
                else
                {
                    featherRightFeedbacks?.PlayFeedbacks();
                    _featherRight = true;
                    _featherLeft = false;
                }
            }
            
        }
        StartCoroutine(deactivateLavaTrail(1));
        Decide();
    }

    /// <summary>
    /// Waits until the boss's x lies strictly between the two throw points. It then spawns a
    /// feather at the boss position every FeathersTimeBetween seconds plus 0 to 0.1 seconds of
    /// random jitter, until the boss leaves that span.
    /// </summary>
    private IEnumerator ThrowFeathers()
    {
        yield return new WaitUntil(() =>
            transform.position.x > _currentRoom.FeathersThrowLeftPoint.position.x &&
            transform.position.x < _currentRoom.FeathersThrowRightPoint.position.x);

        while (transform.position.x > _currentRoom.FeathersThrowLeftPoint.position.x &&
               transform.position.x < _currentRoom.FeathersThrowRightPoint.position.x)
        {
            Instantiate(_currentRoom.FeathersPrefab, transform.position, quaternion.identity);

            yield return new WaitForSeconds(_currentRoom.FeathersTimeBetween + Random.Range(0, 0.1f));
        }
    }

    #endregion
    
    #region Projectiles

    /// <summary>
    /// Teleports to a random side, waits through the warning and the entry, then fires
    /// ProjectilesBurstAmount bursts from bulletHellInstantiatePoint. Each burst is a fan of
    /// ProjectilesAmountPerBurst shots spread over 150 degrees. Particles run for the whole attack
    /// and are hidden before the exit animation.
    /// </summary>
    private IEnumerator Projectiles()
    {
        _currentState = State.Projectiles;

        var localScale = transform.localScale;
        
        float angle;
        
        if (Random.value > 0.5f)
        {
            transform.position = _currentRoom.ProjectilesLeftPoint.position;
            var target = _currentRoom.ProjectilesLeftPoint.position;

            localScale.x = Mathf.Abs(transform.localScale.x);

            // Start angle of the fan, in degrees about z: 225 from the left point and 165 from the
            // right. Each fan then extends 150 degrees counterclockwise from here plus the burst's
            // offset.
            angle = 225;

            bulletHellLeftFeedbacks?.Initialization();
            bulletHellLeftFeedbacks?.PlayFeedbacks();
        }
        else
        {
            transform.position = _currentRoom.ProjectilesRightPoint.position;
            var target = _currentRoom.ProjectilesRightPoint.position;

            localScale.x = -Mathf.Abs(transform.localScale.x);

            angle = 165;

            bulletHellRightFeedbacks?.Initialization();
            bulletHellRightFeedbacks?.PlayFeedbacks();
        }

        transform.localScale = localScale;

        yield return new WaitForSeconds(bulletHellwarningTime);
        
        _animator.SetInteger(Status, 3);
        yield return new WaitForSeconds(bulletHellEnterTime);

        // Spacing that puts the first and last shot of a burst 150 degrees apart. With 6 shots per
        // burst it is 150 / 5 = 30. The Max keeps a single-shot burst from dividing by zero.
        var angleStep = 150f / Mathf.Max(_currentRoom.ProjectilesAmountPerBurst - 1, 1);

        projectileParticles.gameObject.SetActive(true);
        // Reciprocal of the burst phase length plus half a second: 5 bursts 0.4 seconds apart give
        // 1 / (2 + 0.5) = 0.4.
        float projectileBurstLoopLength = 1f / (_currentRoom.ProjectilesBurstAmount * _currentRoom.ProjectilesBurstTimeBetween + 0.5f);
        projectileParticles.SetFloat("loopLength", projectileBurstLoopLength);
        
        for (var i = 0; i < _currentRoom.ProjectilesBurstAmount; i++)
        {
            yield return new WaitForSeconds(_currentRoom.ProjectilesBurstTimeBetween);

            // Bursts cycle through ProjectilesBurstAngles offsets that split one spacing evenly.
            // With spacing 30 and 3 angles, bursts start at +0, +10, +20, then +0 again, so
            // consecutive fans fill different directions.
            var currentAngle = angle + angleStep / _currentRoom.ProjectilesBurstAngles *
                (i % _currentRoom.ProjectilesBurstAngles);

            for (int j = 0; j < _currentRoom.ProjectilesAmountPerBurst; j++)
            {
                Instantiate(_currentRoom.ProjectilesPrefab, bulletHellInstantiatePoint.transform.position, Quaternion.AngleAxis(currentAngle, Vector3.forward));
                currentAngle += angleStep;
            }
        }

        yield return new WaitForSeconds(bulletHellWaitAfterAttackTime);
        projectileParticles.gameObject.SetActive(false);
        _animator.SetInteger(Status, 4);
        yield return new WaitForSeconds(bulletHellExitTime);

        Decide();
    }

    #endregion

    #region InterPhase
    
    /// <summary>
    /// Moves between floors. The camera locks onto interphaseCameraTarget, the boss plays the
    /// floor-change animation at the floor center, rocks start falling and the platform moves on.
    /// The boss then makes alternating flights across the room at the player's height until
    /// NextFloorReached is called. Afterwards it clears the rocks, gives the camera back to the
    /// player, moves to the next room's center and resets health for that floor.
    /// </summary>
    private IEnumerator Lava()
    {
        ProCamera2D.Instance.RemoveAllCameraTargets();
        
        ProCamera2D.Instance.AddCameraTarget(interphaseCameraTarget.transform, 1, 1);
        
        _currentState = State.Lava;

        sbyte direction;

        // The sign picks the side of the first flight: +1 starts from the left point.
        if (Random.value > 0.5f)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }

        
        _animator.SetInteger(Status, 0);
        
        yield return null;
        
        transform.position = _currentRoom.FloorCenter.position;

        _animator.SetInteger(Status, 8);
        
        interPhaseFeedbacks?.PlayFeedbacks();

        roomParticles.SetInteger(roomStatus, 2);

        yield return new WaitForSeconds(phaseChangeTime);

        _animator.SetInteger(Status, 0);

        yield return new WaitForSeconds(timeBetweenAnimationAndFirstRock);

        // The room's top camera boundary is disabled and the boundaries are reapplied before the
        // rocks begin.
        _currentRoom.Camera2DTriggerBoundaries.UseTopBoundary = false;
        _currentRoom.Camera2DTriggerBoundaries.SetBoundaries();

        // ThrowRocksCoroutine runs up to its first wait inside this call, so _rocks is already
        // allocated when the cleanup below reads it.
        var rocksCoroutine = StartCoroutine(ThrowRocksCoroutine());

        yield return new WaitForSeconds(timeBetweenRocksStartAndFirstPhoenixAttack);

        // The flag is only checked between flights, so a flight already under way finishes before
        // the floor change continues.
        while (!_nextFloorReached)
        {
            var change = false;

            var localScale = transform.localScale;

            // Each flight runs 2 to 3 units above the player's y, read once when the flight
            // starts. For example, a player at y 4 and a roll of 2.5 give a flight at y 6.5.
            var posicion = Random.Range(2f, 3f);

            if (KingVariables._theKing)
            {
                Vector3 initPoint, finalPoint;
                // direction > 0 flies from left to right and sets up a right-to-left flight next.
                // change records which way this flight goes and selects the left or right
                // feedbacks below.
                if (direction > 0)
                {
                    initPoint = new Vector3(_currentRoom.LavaLeftPoint.position.x,
                        KingVariables._theKing.transform.position.y + posicion);
                    finalPoint = new Vector3(_currentRoom.LavaRightPoint.position.x,
                        KingVariables._theKing.transform.position.y + posicion);

                    direction = -1;

                    localScale.x = Mathf.Abs(transform.localScale.x);

                    change = true;
                }
                else
                {
                    initPoint = new Vector3(_currentRoom.LavaRightPoint.position.x,
                        KingVariables._theKing.transform.position.y + posicion);
                    finalPoint = new Vector3(_currentRoom.LavaLeftPoint.position.x,
                        KingVariables._theKing.transform.position.y + posicion);

                    direction = 1;

                    localScale.x = -Mathf.Abs(transform.localScale.x);

                    change = false;
                }

                transform.position = initPoint;
                
                _animator.SetInteger(Status, 10);
                interfaseAni.SetInteger(Status, 1);

                transform.localScale = localScale;

                indicadorInterfase.SetActive(true);

                if (change)
                {
                    interPhaseFlightFeedbacksLeft?.PlayFeedbacks();
                }
                else
                {
                    interPhaseFlightFeedbacksRight?.PlayFeedbacks();
                }
                

                yield return new WaitForSeconds(timeWithIndicatorVisible);

                indicadorInterfase.SetActive(false);
                
                
                
                
                // Only x is compared, since both ends of the flight share the same y.
                while (!Mathf.Approximately((transform.position - finalPoint).x, 0))
                {
                    transform.position = Vector3.MoveTowards(transform.position, finalPoint,
                        _currentRoom.LavaFlightSpeed * Time.deltaTime);

                    yield return null;
                }

                yield return new WaitForSeconds(_currentRoom.LavaFlightTimeBetween);

                _animator.SetInteger(Status, 0);
            }
        }
        // Stops the rock pattern if it is still running. Entries left null are rocks the pattern
        // never reached, and each spawned rock is destroyed one second later.
        StopCoroutine(rocksCoroutine);
        for (int i = 0; i < _rocks.Length; i++)
        {
            if (_rocks[i] != null)
            {
                Destroy(_rocks[i], 1);    
            }
        }

        ProCamera2D.Instance.RemoveAllCameraTargets();
        
        ProCamera2D.Instance.AddCameraTarget(KingVariables._Character.CameraTarget.transform, 1, 1);
        
        roomParticles.SetInteger(roomStatus, 0);

        // Cleared so that the next Lava waits for a fresh NextFloorReached call.
        _nextFloorReached = false;

        // Decide only starts Lava while _currentRoomIndex + 1 < rooms.Length, so this index stays
        // in range.
        _currentRoom = rooms[++_currentRoomIndex];

        // The new room's wait is split into two halves around the move to its floor center.
        yield return new WaitForSeconds(_currentRoom.NextFloorWaitTime / 2);

        _animator.SetInteger(Status, 0);

        yield return null;

        transform.position = _currentRoom.FloorCenter.position;

        yield return new WaitForSeconds(_currentRoom.NextFloorWaitTime / 2);
        
        interPhaseFeedbacks?.StopFeedbacks();
        interfaseAni.SetInteger(Status, 0);
        
        // Resets health to the starting value of the floor being entered. With _initialHealth 300:
        // the second room gets 600 - 100 = 500 and the third 600 - 200 = 400. Integer division
        // happens first, so 100 gives 200 - 33 = 167 and 200 - 66 = 134. Any other room keeps its
        // current health.
        if (_currentRoomIndex + 1 == 2)
        {
            health.CurrentHealth = _initialHealth * 2 - _initialHealth / 3;
        }
        else if (_currentRoomIndex + 1 == 3)
        {
            health.CurrentHealth = _initialHealth * 2 - _initialHealth / 3 * 2;
        }

        // The state is still Lava, so Decide sends the boss to Idle before the new floor's first
        // attack.
        Decide();
    }

    /// <summary>
    /// Picks one of ten fixed drop patterns and spawns its rocks step by step at the room's five
    /// rock points, LavaRocksTimeBetween apart. After each wait it quits if the next floor has been
    /// reached. Every pattern sends the lava platform to path index _currentRoomIndex + 1 right
    /// after its second step.
    /// </summary>
    private IEnumerator ThrowRocksCoroutine()
    {
        // The integer Range excludes its upper bound, so this gives 1 to 10.
        int rock = UnityEngine.Random.Range(1, 11);
        // Seven slots fit every pattern except 5 and 10. Those two drop rocks in pairs and
        // reallocate the array to eleven slots.
        _rocks = new GameObject[7];
        switch (rock)
        {
            case 1:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab, _currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab, _currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab, _currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab, _currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava50RockPrefab, _currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab, _currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava40RockPrefab, _currentRoom.Lava5RockPoint.position, Quaternion.identity);
                break;

            case 2:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab, _currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab, _currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab, _currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab, _currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava50RockPrefab, _currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab, _currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava30RockPrefab, _currentRoom.Lava2RockPoint.position, Quaternion.identity);
                break;

            case 3:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                break;

            case 4:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava60RockPrefab, _currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                break;

            case 5:
                
                // Eleven rocks fall over seven steps here, with pairs landing on points 1 and 5 or
                // 2 and 4.
                _rocks = new GameObject[11];
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[1] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[2] = Instantiate(_currentRoom.Lava20RockPrefab, _currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[3] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[4] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                _rocks[7] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[8] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[9] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[10] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                break;

            case 6:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava70RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                break;

            case 7:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava30RockPrefab, _currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava50RockPrefab, _currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
                
                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava70RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                break;

            case 8:
                
                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava70RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                break;
            case 9:

                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[2] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[3] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[4] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava50RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava40RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                break;
            case 10:
                // Eleven rocks over seven steps again, with pairs on points 1 and 5 or 2 and 4.
                _rocks = new GameObject[11];

                _rocks[0] = Instantiate(_currentRoom.Lava10RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[1] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[2] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                lavaMovingPlatform.GoToPathIndex(_currentRoomIndex + 1);

                _rocks[3] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava2RockPoint.position, Quaternion.identity);
                _rocks[4] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava4RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[5] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[6] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[7] = Instantiate(_currentRoom.Lava30RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[8] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava3RockPoint.position, Quaternion.identity);
                yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);

                if (_nextFloorReached) yield break;

                _rocks[9] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava1RockPoint.position, Quaternion.identity);
                _rocks[10] = Instantiate(_currentRoom.Lava20RockPrefab,_currentRoom.Lava5RockPoint.position, Quaternion.identity);
                break;
        }

        // One more wait after the final rock before the coroutine ends. Lava does not wait for it;
        // it ends only when the next floor is reached.
        yield return new WaitForSeconds(_currentRoom.LavaRocksTimeBetween);
    }
    #endregion

    #region Demo

    /// <summary>
    /// Started by Decide at the health threshold. After three seconds it places the boss at the
    /// floor center with a new animator status, plays the activation feedbacks and then ends. The
    /// fight stays paused here until ResumeDemo is called.
    /// </summary>
    private IEnumerator DemoCoroutine()
    {
        yield return new WaitForSeconds(3f);
        
        _animator.SetInteger(Status, 0);

        transform.position = _currentRoom.FloorCenter.position;
        _animator.SetInteger(Status, 5);
        demoActivateFungusFeedbacks?.PlayFeedbacks();
    }

    /// <summary>
    /// Public hook that continues the ending after DemoCoroutine. It does not itself check that
    /// DemoCoroutine has run.
    /// </summary>
    public void ResumeDemo()
    {
        StartCoroutine(ResumeDemoCoroutine());
    }
    
    /// <summary>
    /// Plays the exit status for exitWavesTime and starts Dead. After seven seconds it shows the
    /// power fragment. After seven more it either loads endDemoSceneName or, when GameManager's
    /// isDemoForge flag is off, saves the completion key and unfreezes the player through the
    /// FreezeKingScript on this object.
    /// </summary>
    private IEnumerator ResumeDemoCoroutine()
    {
        _animator.SetInteger(Status, 6);
        yield return new WaitForSeconds(exitWavesTime);
        _animator.SetInteger(Status, 0);
        DoDeadCoroutine();
        yield return new WaitForSeconds(7f);
        
        _powerfragment.SetActive(true);
        
        yield return new WaitForSeconds(7f);

        if (GameManager.Instance.isDemoForge)
        {
            LevelManager.Instance.GotoLevel(endDemoSceneName);
            
        }
        else
        {
            // This saved key is what Start checks to play the end feedbacks on later loads.
            ESAsync.Save("FenixDone", true);
            
            this.GetComponent<FreezeKingScript>().UnFreezeKing();
        }
    }
    
    #endregion

    #region Dead

    public void DoDeadCoroutine()
    {
        StartCoroutine(Dead());
    }
    /// <summary>
    /// Records the boss as defeated, turns off both lava trails, plays the death feedbacks and
    /// centers the boss. After a second it marks the state Dead. After another second it moves the
    /// player to deadPoint and undoes the LevelManager changes made in Spawn.
    /// </summary>
    private IEnumerator Dead()
    {
        ProgressController.Progress.saveBossDefeated(5);
        FloorLavaTrail.SetActive(false);
        FloorLavaTrailSmall.SetActive(false);
        deathFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(Status,0 );

        transform.position = _currentRoom.FloorCenter.position; 

        yield return new WaitForSeconds(1f);

        _currentState = State.Dead;

        _animator.SetInteger(Status, -1);

        yield return new WaitForSeconds(1f);

        KingVariables._theKing.transform.position = deadPoint.position;

        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
    }
    #endregion

    /// <summary>
    /// Returns an attack number from 1 to 4 for Decide. Unforced picks always come from the
    /// least-used attacks and are counted.
    /// </summary>
    private int NextState()
    {
        // Same range as the switch in Decide. A forced pick leaves the counters and _lastState
        // unchanged.
        if (forceState >= 1 && forceState <= 4)
        {
            return forceState;
        }


        // Candidates are the keys with the fewest uses. Example: counts {1:2, 2:1, 3:1, 4:2} give
        // candidates 2 and 3.
        var lowerValue = statesCount.Min(x => x.Value);

        Dictionary<int, int> lowerValueKeys = statesCount.Where(x => x.Value == lowerValue)
            .ToDictionary(x => x.Key, x => x.Value);
        int nextState;

        // With several candidates, the previous pick is rejected and redrawn, which matters when
        // all four counts tie. A single candidate can never be the previous pick, because that
        // pick's count was just raised above it. So unforced picks never repeat back to back.
        if (lowerValueKeys.Count > 1)
        {
            do
            {
                var randomKeyIndex = Random.Range(0, lowerValueKeys.Count);
                nextState = lowerValueKeys.ElementAt(randomKeyIndex).Key;
            } while (nextState == _lastState);
        }
        else
        {
            nextState = lowerValueKeys.ElementAt(0).Key;
        }

        _lastState = nextState;
        // Raising the chosen count is what moves it out of the lowest group for the next call.
        statesCount[nextState]++;
        
        return nextState;
    }

    private void OnHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration)
    {
    }

    /// <summary>
    /// Sets the flag that ends Lava's flight loop and makes ThrowRocksCoroutine stop at its next
    /// check. Lava clears the flag again afterwards.
    /// </summary>
    public void NextFloorReached()
    {
        _nextFloorReached = true;
    }

    private void LavaBurst()
    {
        StartCoroutine(LavaBurstCoroutine());
    }

    /// <summary>
    /// Sets the lava platform animator's status to 1 for two seconds, then back to 0.
    /// </summary>
    private IEnumerator LavaBurstCoroutine()
    {
        _lavaAnimator.SetInteger(Status, 1);
        yield return new WaitForSeconds(2);
        _lavaAnimator.SetInteger(Status, 0);
    }
}
