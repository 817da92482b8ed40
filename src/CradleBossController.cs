/*
 * Runs a boss fight as a chain of coroutines that hand control back to Decide when each one
 * finishes. Start sets health by difficulty and launches Spawn, and Spawn calls Decide. Decide
 * either starts a one-frame Idle step, or, from Idle, starts the next attack; when _currentState
 * is Dead it starts the matching death sequence instead. Attacks are chosen by NextState, which
 * balances how often each one is used, unless health has dropped past the next healthPhases
 * threshold, in which case a bouncing laser is fired. OnHitDamage moves the state to Dead, and the
 * running attack finishes before Decide reacts. modeV2 adds the saws and turret and switches to
 * the second death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

public class CradleBossController : IController
{
    /// <summary>
    /// Hashed animator parameter ids, computed once. Status is the integer that the boss and cable
    /// animators read; the room animator is given the same parameter by its string name.
    /// </summary>
    private static readonly int Status = Animator.StringToHash("status");
    private static readonly int AnimatorSawDestroy = Animator.StringToHash("Destroy");
    private static readonly int DeathV2 = Animator.StringToHash("DeathV2");

    /// <summary>
    /// Switches on the second variant: Spawn creates the moving saws, Charge spawns a turret, and
    /// death runs DeadV2 instead of Dead.
    /// </summary>
    [SerializeField] private bool modeV2;

    private enum State
    {
        Spawn,
        Idle,
        Fingers,
        Charge,
        Hands,
        RotatingLaser,
        BouncingLaser,
        Dead,
    }

    [Header("Health Settings")]
    [SerializeField] private int easyHealth;
    [SerializeField] private int normalHealth;
    [SerializeField] private int hardHealth;

    /// <summary>
    /// Percent thresholds, read in order by Decide through _healthPhasesIndex. Each entry that is
    /// crossed triggers one BouncingLaser, so the array length is the number of laser attacks in a
    /// fight.
    /// </summary>
    [SerializeField] private float[] healthPhases;

    [Header("Fingers Settings")]

    [SerializeField] private int attacksAmount;

    [SerializeField] private float fingerBetweenTime;

    [SerializeField] private float fingersTimeBeforeShoot;

    [SerializeField] private float fingersNextAttackTime;

    [SerializeField] private float preFingersTime;

    [SerializeField] private float recoverFingersTime;

    /// <summary>
    /// The two origin transforms span the rectangle that finger spawn positions are taken from. The
    /// two cut transforms span the rectangle in which the shared aim point of a volley is picked.
    /// </summary>
    [SerializeField] private Transform fingerBottomLeftOrigin;

    [SerializeField] private Transform fingerTopRightOrigin;

    [SerializeField] private Transform fingerBottomLeftCut;

    [SerializeField] private Transform fingerTopRightCut;

    [SerializeField] private CradleBossFingerController fingerPrefab1;
    [SerializeField] private CradleBossFingerController fingerPrefab2;
    [SerializeField] private CradleBossFingerController fingerPrefab3;
    [SerializeField] private CradleBossFingerController fingerPrefab4;
    [SerializeField] private CradleBossFingerController fingerPrefab5;
    [SerializeField] private CradleBossFingerController fingerPrefab6;

    [SerializeField] private MMFeedbacks preFingersFeedbacks;
    [SerializeField] private MMFeedbacks FingersShootFeedbacks;


    [Header("Charge Settings")]

    [SerializeField] private float chargeAmount;

    [SerializeField] private float chargeSpeed;

    [SerializeField] private float timetoFlip;

    [SerializeField] private float chargeGoStartPointSpeed;

    [SerializeField] private float timeAfterlastCharge;

    [SerializeField] private float preChargeTime;

    [SerializeField] private float preChargeWaitingTime;

    [SerializeField] private float recoverChargeTime;

    [SerializeField] private float timeAfterAllCharges;

    [SerializeField] public TurretEnemy turret;

    [SerializeField] public Transform turretCenterSpawn;

    [SerializeField] private Transform chargeLeftPoint;

    [SerializeField] private Transform chargeRightPoint;

    [SerializeField] private MMFeedbacks preChargeFeedbacks;
    [SerializeField] private MMFeedbacks ChargeLeftFeedbacks;
    [SerializeField] private MMFeedbacks ChargeRightFeedbacks;
    [SerializeField] private MMFeedbacks preChargev2Feedbacks;

    [Header("Fly Settings")]

    [SerializeField] private float takeOffTime;

    [SerializeField] private float timeStillAfterTakeOff;

    [SerializeField] private float landingTime;

    [SerializeField] private float waitTimeBeforeFirstDecide;

    [SerializeField] private Transform centerPoint;

    [SerializeField] private MMFeedbacks takeOffFeedbacks;


    [Header("Hands Settings")]

    [SerializeField] private float handsGoCenterPointSpeed;

    [SerializeField] private float preArmsTime;

    [SerializeField] private float floorDamageSpawnTime;

    [SerializeField] private float handsLaserTime;

    [SerializeField] private float recoverArmsTime;

    [SerializeField] private MMFeedbacks laserRightFeedbacks;
    [SerializeField] private MMFeedbacks laserLeftFeedbacks;

    [Header("Rotating Laser Settings")]

    [SerializeField] private float preLaserTime;

    [SerializeField] private float recoverLaserTime;

    [SerializeField] private float laserActive;

    [SerializeField] private float waitForCrystal;

    [SerializeField] private float rotatingLaserGoCenterPointSpeed;

    [SerializeField] private Transform rotatingLaserPoint;

    [SerializeField] private Transform movingDamageSpawnPositionUp;
    [SerializeField] private Transform movingDamageSpawnPositionDown;
    [SerializeField] public GameObject movingDamageUp;
    [SerializeField] public GameObject movingDamageDown;

    [SerializeField] private UnderLaserController underLaserController;

    [SerializeField] private MMFeedbacks rotatingLaserFeedbacks;

    [Header("Bouncing Laser Settings")]

    [SerializeField] private float bouncingLaserBetweenTime;

    [SerializeField] private float preLaserShotTime;

    [SerializeField] private float recoverLaserShotTime;

    [SerializeField] private float chargeLaserShotTime;

    [SerializeField] private CradleBossBouncingLaserController bouncingLaserPrefab;
    [SerializeField] private MMFeedbacks bouncingLaserFeedbacks;

    [Header("Other Settings")]

    [SerializeField] private SpriteRenderer body;

    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _cablesAnimator;
    private Animator _roomAnimator;

    [SerializeField] private float timeOnIdle;

    [SerializeField] private float turnTime;

    [SerializeField] private GameObject rightDamage;
    [SerializeField] private GameObject leftDamage;

    [SerializeField] private GameObject destroyingPlat;

    [SerializeField] private GameObject laserShotSpawn;

    [SerializeField] private MMFeedbacks FB_KingisDead;
    [SerializeField] private MMFeedbacks deathFeedbacks;

    [SerializeField] private GameObject flowRight;
    [SerializeField] private GameObject flowLeft;

    [SerializeField] private GameObject deathBossV2;

    /// <summary>
    /// Maps each attack key to how many times NextState has picked it. NextState always chooses
    /// among the least-used keys.
    /// </summary>
    private Dictionary<int, int> statesCount = new Dictionary<int, int>();

    private State _currentState;

    /// <summary>
    /// Key of the last attack returned by NextState, used to avoid repeating it while other keys
    /// tie for the lowest count.
    /// </summary>
    private int _lastState;

    private TurretEnemy _turretEnemy;

    private int _initialHealth;

    /// <summary>
    /// Bouncing lasers fired so far. Decide and DeadV2 destroy every entry that still exists when
    /// the boss dies.
    /// </summary>
    private readonly List<CradleBossBouncingLaserController> _lasers = new List<CradleBossBouncingLaserController>();

    private int _currentHealthPoints;
    /// <summary>
    /// Index of the next healthPhases entry to test. Decide increments it before starting
    /// BouncingLaser, so BouncingLaser sees the incremented value.
    /// </summary>
    private int _healthPhasesIndex;

    private GameObject _damageUp;
    private GameObject _damageDown;

    protected override void Awake()
    {
        base.Awake();
        // These keys must match the cases handled in Decide: 1 Fingers, 2 Charge, 3 Hands, 4
        // RotatingLaser. NextState only ever returns one of these keys, so adding an attack needs
        // a new key here and a new case there.
        statesCount[1] = 0;
        statesCount[2] = 0;
        statesCount[3] = 0;
        statesCount[4] = 0;
    }

    protected override void Start()
    {
        // Looks up the room animator by object name each time the scene starts; the lookup finds
        // nothing unless an object named BossRoomAnim exists.
        _roomAnimator = GameObject.Find("BossRoomAnim").GetComponent<Animator>();
        _animator.SetInteger(Status, 0);
        // Initial, maximum and current health are all set to the same per-difficulty value, so the
        // boss starts at full health on every difficulty.
        switch (GameManager.Instance._difficulty)
        {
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
        // Routes every hit through OnHitDamage, which is where the boss is switched to the Dead
        // state.
        health.OnHitDamage = OnHitDamage;
        // When the King dies, the ambient track is changed with -1 as the argument.
        KingVariables._health.OnDeath += () =>
        {
            AudioManager.Instance.PlayAmbient(-1f);
        };
        StartCoroutine(Spawn());
    }

    private IEnumerator Spawn()
    {
        _currentState = State.Spawn;
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        // Stores a starting health value for the player of 30 per saved heart, for example 4
        // hearts saved as 120.
        ESAsync.Save("currentHealth", ESAsync.Load("nHearts", 0) * 30);
        yield return new WaitForSeconds(waitTimeBeforeFirstDecide);
        // The saws are created as children of their spawn transforms, so they follow those
        // transforms. The references are kept because DeadV2 triggers and destroys them.
        if (modeV2) {
            _damageUp = Instantiate(movingDamageUp, movingDamageSpawnPositionUp);
            _damageDown = Instantiate(movingDamageDown, movingDamageSpawnPositionDown);
            _damageUp.GetComponent<CircleCollider2D>().enabled = true;
            _damageDown.GetComponent<CircleCollider2D>().enabled = true;
            _damageUp.GetComponent<MovingPlatform>().SetMovementSpeed(30f);
            _damageDown.GetComponent<MovingPlatform>().SetMovementSpeed(30f);
        }
        
        Decide();
    }

    /// <summary>
    /// The central dispatcher that every coroutine calls when it ends. Calling it from a non-Idle
    /// state only schedules Idle, which waits one frame and calls back in, so every attack is
    /// followed by that one-frame pause. While Idle it chooses the next attack. The Dead state set
    /// by OnHitDamage is only seen here, after the current attack has ended.
    /// </summary>
    private void Decide()
    {
        if (_currentState == State.Dead)
        {
            // Lasers that were already destroyed compare as false under Unity's object test and
            // are skipped.
            foreach (CradleBossBouncingLaserController laser in _lasers)
            {
                if (laser) Destroy(laser.gameObject);
            }

            if (modeV2)
            {
                StartCoroutine(DeadV2());
            }
            else
            {
                StartCoroutine(Dead());
            }
        }
        else if (_currentState == State.Idle)
        {
            // Checks the next health threshold as a percent of the health above _initialHealth.
            // For example, with _initialHealth 100, InitialHealth 1100 and a phase of 75, the
            // threshold is 1000 * 0.75 = 750, so a bouncing laser fires once CurrentHealth - 100
            // <= 750, that is at 850 health or less. Only one phase is used per visit, so a large
            // hit that crosses two thresholds plays them on two separate Idle visits.
            if (_healthPhasesIndex < healthPhases.Length && health.CurrentHealth - _initialHealth <= (health.InitialHealth - _initialHealth) * healthPhases[_healthPhasesIndex] / 100f)
            {
                _healthPhasesIndex++;
                StartCoroutine(BouncingLaser());
            }
            else
            {
                switch (NextState())
                {
                    case 1:
                        StartCoroutine(Fingers());
                        break;
                    case 2:
                        StartCoroutine(Charge());
                        break;
                    case 3:
                        StartCoroutine(Hands());
                        break;
                    case 4:
                        StartCoroutine(RotatingLaser());
                        break;
                }
            }
        }
        else
        {
            StartCoroutine(Idle());
        }
        Debug.Log(_currentState);
    }

    /// <summary>
    /// Yielding one frame before deciding means Decide is never called recursively from inside
    /// itself.
    /// </summary>
    private IEnumerator Idle()
    {
        _currentState = State.Idle;
        yield return null;
        Decide();
    }

    /// <summary>
    /// Fires attacksAmount volleys of six fingers. All fingers in a volley aim at one random cut
    /// point: two from the left edge, two from the right edge, one from the top, and a sixth placed
    /// 30 units below the King pointing straight up. Each volley shoots together after
    /// fingersTimeBeforeShoot.
    /// </summary>
    private IEnumerator Fingers()
    {
        _currentState = State.Fingers;
        // A status of 0 means no attack pose is active, so the landing status 12 is played for
        // landingTime before the finger pose is set.
        if (_animator.GetInteger(Status) == 0)
        {
            _animator.SetInteger(Status, 12);
            yield return new WaitForSeconds(landingTime);
        }
        _animator.SetInteger(Status, 2);
        preFingersFeedbacks.Initialization();
        preFingersFeedbacks?.PlayFeedbacks();
        for (var i = 0; i < attacksAmount; i++)
        {
            // Dividing by 0.75 lengthens the wait by a third; for example, a preFingersTime of 1.5
            // waits 2 seconds. The same scaling is used for the pre and recover times of every
            // attack.
            yield return new WaitForSeconds(preFingersTime / 0.75f);
            var fingers = new List<CradleBossFingerController>();
            var cutPoint = new Vector2(Random.Range(fingerBottomLeftCut.position.x, fingerTopRightCut.position.x), Random.Range(fingerBottomLeftCut.position.y, fingerTopRightCut.position.y));
            var position = new Vector2(fingerBottomLeftOrigin.position.x, Random.Range(fingerBottomLeftOrigin.position.y, fingerTopRightOrigin.position.y));
            // Turns the finger so that its local x axis points from its spawn position at the cut
            // point. SignedAngle gives the angle in degrees from world right, and AngleAxis
            // applies it around z.
            var rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, cutPoint - position), Vector3.forward);
            fingers.Add(Instantiate(fingerPrefab1, position, rotation));
            yield return new WaitForSeconds(fingerBetweenTime);

            // The integer overload of Random.Range excludes its upper bound, so the second finger
            // sits 10 to 14 units above the first and keeps the first finger's rotation.
            position += Vector2.up * Random.Range(10, 15);
            fingers.Add(Instantiate(fingerPrefab2, position, rotation));
            yield return new WaitForSeconds(fingerBetweenTime);

            position = new Vector2(fingerTopRightOrigin.position.x, Random.Range(fingerBottomLeftOrigin.position.y, fingerTopRightOrigin.position.y));
            rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, cutPoint - position), Vector3.forward);
            fingers.Add(Instantiate(fingerPrefab3, position, rotation));
            yield return new WaitForSeconds(fingerBetweenTime);

            position += Vector2.up * Random.Range(10, 15);
            fingers.Add(Instantiate(fingerPrefab4, position, rotation));
            yield return new WaitForSeconds(fingerBetweenTime);

            position = new Vector2(Random.Range(fingerBottomLeftOrigin.position.x, fingerTopRightOrigin.position.x), fingerTopRightOrigin.position.y);
            rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, cutPoint - position), Vector3.forward);
            fingers.Add(Instantiate(fingerPrefab5, position, rotation));
            yield return new WaitForSeconds(fingerBetweenTime);

            position += position.x > KingVariables._theKing.transform.position.x ? Vector2.left * Random.Range(12, 20) : Vector2.right * Random.Range(12, 20);
            // The sixth finger ignores the computed position. It spawns 30 units below the King's
            // current position, rotated 90 degrees, so it aims upward at the King.
            fingers.Add(Instantiate(fingerPrefab6, KingVariables._theKing.transform.position + new Vector3(0, -30f), Quaternion.Euler(0, 0, 90)));
            yield return new WaitForSeconds(fingerBetweenTime);

            yield return new WaitForSeconds(fingersTimeBeforeShoot);

            // Shoot is called on the whole volley at the same moment, after all six fingers have
            // been placed.
            foreach (CradleBossFingerController finger in fingers)
            {
                finger.Shoot();
            }
            FingersShootFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(fingersNextAttackTime);
            FingersShootFeedbacks?.StopFeedbacks();
        }
        yield return new WaitForSeconds(fingersTimeBeforeShoot);
        _animator.SetInteger(Status, 3);
        yield return new WaitForSeconds(recoverFingersTime / 0.75f);
        yield return new WaitForSeconds(timeOnIdle);
        Decide();
    }

    /// <summary>
    /// Moves the boss to the charge point on its own side of the King, faces it toward the opposite
    /// point, then runs back and forth chargeAmount times. The damage object on the facing side is
    /// enabled at each wall. Facing is the sign of localScale.x, with positive meaning toward +x.
    /// </summary>
    private IEnumerator Charge()
    {
        _currentState = State.Charge;
        if (modeV2) {
            // A new turret is spawned only when none exists or the previous one is dead. It slides
            // to local y -2.87 over 2 seconds, and its collider is enabled only once that tween
            // completes.
            if (_turretEnemy == null || !_turretEnemy.Health.IsAlive) {
                _turretEnemy = Instantiate(turret, turretCenterSpawn);
                DOTween.Sequence().Append(_turretEnemy.transform.DOLocalMoveY(-2.87f, 2f)).OnComplete(() => 
                {
                    _turretEnemy.gameObject.GetComponent<Collider2D>().enabled = true;
                });
            };
        };

        var transformLocalScale = transform.localScale;
        var dontTurn = false;
        Vector3 startPoint;
        Vector3 endPoint;
        // The start point is the charge point on the same side as the boss relative to the King.
        // If the boss is already at or beyond that point, it is turned to face the end point and
        // dontTurn skips the later flip. Otherwise it is turned to face the start point, walks
        // there, and flips after landing.
        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            startPoint = chargeLeftPoint.position;
            endPoint = chargeRightPoint.position;
            if (transform.position.x <= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    // The half-turn wait runs before the new scale is applied, so the visible flip
                    // happens at the midpoint of the turn animation.
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }
        else
        {
            startPoint = chargeRightPoint.position;
            endPoint = chargeLeftPoint.position;
            if (transform.position.x >= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }

        // Both points take the boss's current height, so every move in this attack is horizontal.
        startPoint.y = transform.position.y;
        endPoint.y = transform.position.y;

        if (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
        }

        // MoveTowards never overshoots and lands exactly on the target, so this loop ends once the
        // start point is reached. At chargeGoStartPointSpeed 20 and 60 frames per second, the boss
        // covers about 0.33 units per frame.
        while (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            transform.position = Vector3.MoveTowards(transform.position, startPoint, chargeGoStartPointSpeed * Time.deltaTime);
            yield return null;
        }

        _animator.SetInteger(Status, 12);
        yield return new WaitForSeconds(landingTime);
        if (!dontTurn)
        {
            transformLocalScale = transform.localScale;
            transformLocalScale.x *= -1f;
            _animator.SetInteger(Status, 1);
            yield return new WaitForSeconds(turnTime / 2 / 0.75f);
            _animator.SetInteger(Status, 0);
            transform.localScale = transformLocalScale;
        }

        takeOffFeedbacks?.StopFeedbacks();
        _animator.SetInteger(Status, 8);
        preChargeFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(preChargeTime / 0.75f);
        preChargev2Feedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(preChargeWaitingTime);
        for (var i = 0; i < chargeAmount; i++)
        {
            _animator.SetInteger(Status, 9);
            // Even passes head to endPoint and odd passes head back to startPoint; for example,
            // chargeAmount 3 runs end, start, end and finishes on the far side.
            var turn = i % 2;
            while (!Mathf.Approximately(Vector3.Distance(transform.position, turn == 0 ? endPoint : startPoint), 0))
            {
                transform.position = Vector3.MoveTowards(transform.position, turn == 0 ? endPoint : startPoint, chargeSpeed * Time.deltaTime);
                yield return null;
            }
                // On arrival, the damage object on the facing side is enabled, so a negative scale
                // enables leftDamage. Both damage objects stay enabled through the flip and the
                // following wait, and are disabled only at the end of the pass.
                if (transform.localScale.x < 0) {
                leftDamage.SetActive(true);
                ChargeLeftFeedbacks?.PlayFeedbacks();
                } else {
                rightDamage.SetActive(true);
                ChargeRightFeedbacks?.PlayFeedbacks();
            } 
                transformLocalScale = transform.localScale;
// The flipped scale is prepared here but applied only after timetoFlip and half of the turn time,
// so the boss keeps facing the wall during the impact.
transformLocalScale.x *= -1;
yield return new WaitForSeconds(timetoFlip);
yield return new WaitForSeconds(turnTime / 2 / 0.75f);
transform.localScale = transformLocalScale;

// After the last pass, status 13 is set and the boss waits timeAfterlastCharge. Between passes,
// status 10 is set and the v2 pre-charge feedback is replayed before the next pass.
if (i == chargeAmount - 1)
{
    _animator.SetInteger(Status, 13);
    _animator.SetInteger(Status, 13);
    yield return new WaitForSeconds(timeAfterlastCharge);
    leftDamage.SetActive(false);
    rightDamage.SetActive(false);
}
else
{
    _animator.SetInteger(Status, 10);
    preChargev2Feedbacks?.PlayFeedbacks();
    yield return new WaitForSeconds(preChargeWaitingTime);
    leftDamage.SetActive(false);
rightDamage.SetActive(false);
}

        }

        yield return new WaitForSeconds(recoverChargeTime / 0.75f);
        yield return new WaitForSeconds(timeAfterAllCharges);
        yield return new WaitForSeconds(timeOnIdle);
        Decide();
    }

    /// <summary>
    /// Walks the boss to the center point, lands, and runs the arm laser: room status 2, a
    /// side-specific laser feedback, and cables status 1 halfway through preArmsTime. After the
    /// floor and laser times, the boss, cable and room animators are reset.
    /// </summary>
    private IEnumerator Hands()
    {
        _currentState = State.Hands;
        // The boss targets 1.15 units past the center toward the side it came from. The loop stops
        // once the center is at least 1.14 units behind the boss's facing. For example, at
        // center-10 facing right, it walks to center+1.15 and stops there, because 1.15 >= 1.14.
        // The 0.01 gap lets the target itself satisfy the stop test.
        var animationDistance = transform.position.x < centerPoint.position.x ? 1.15f : -1.15f;
        if (transform.position.x - centerPoint.position.x > -1.14f && transform.localScale.x < 0 || transform.position.x - centerPoint.position.x < 1.14f && transform.localScale.x > 0)
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
            yield return new WaitForSeconds(timeStillAfterTakeOff);
        }
        while (transform.position.x - centerPoint.position.x > -1.14f && transform.localScale.x < 0 || transform.position.x - centerPoint.position.x < 1.14f && transform.localScale.x > 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, centerPoint.position + new Vector3(animationDistance, 0, 0), handsGoCenterPointSpeed * Time.deltaTime);
            yield return null;
        }
        _animator.SetInteger(Status, 12);
        yield return new WaitForSeconds(landingTime);
        _animator.SetInteger(Status, 4);
        takeOffFeedbacks?.StopFeedbacks();
        // Being right of center plays the left laser feedback, and being left of center plays the
        // right laser feedback; the room animator gets status 2 in both cases.
        if (transform.position.x - centerPoint.position.x > 0)
        {
            _roomAnimator.SetInteger("status", 2);
            laserLeftFeedbacks?.PlayFeedbacks();
        }
        else
        {
            _roomAnimator.SetInteger("status", 2);
            laserRightFeedbacks?.PlayFeedbacks();
        }
        // preArmsTime is scaled by 1/0.75 and split into two halves, with the cables animator
        // switched at the midpoint.
        yield return new WaitForSeconds(preArmsTime / 0.75f / 2);
        _cablesAnimator.SetInteger(Status, 1);
        yield return new WaitForSeconds(preArmsTime / 0.75f / 2);
        yield return new WaitForSeconds(floorDamageSpawnTime);
        yield return new WaitForSeconds(handsLaserTime);
        _animator.SetInteger(Status, 5);
        _cablesAnimator.SetInteger(Status, 2);
        _roomAnimator.SetInteger("status", 0);
        yield return new WaitForSeconds(recoverArmsTime / 0.75f);
        yield return new WaitForSeconds(timeOnIdle);
        Decide();
    }

    /// <summary>
    /// Uses the same approach to the center as Hands, but goTo keeps the boss's own height, so the
    /// approach is horizontal. After landing, the room and cable animators are driven and an
    /// under-laser is spawned at rotatingLaserPoint for laserActive seconds.
    /// </summary>
    private IEnumerator RotatingLaser()
    {
        _currentState = State.RotatingLaser;
        var goTo = centerPoint.position;
        var animationDistance = transform.position.x < centerPoint.position.x ? 1.15f : -1.15f;
        goTo.y = transform.position.y;

        if (transform.position.x - goTo.x > -1.14f && transform.localScale.x < 0 || transform.position.x - goTo.x < 1.14f && transform.localScale.x > 0)
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
            yield return new WaitForSeconds(timeStillAfterTakeOff);
        }
        while (transform.position.x - goTo.x > -1.14f && transform.localScale.x < 0 || transform.position.x - goTo.x < 1.14f && transform.localScale.x > 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, goTo + new Vector3(animationDistance, 0, 0), rotatingLaserGoCenterPointSpeed * Time.deltaTime);
            yield return null;
        }

        _animator.SetInteger(Status, 12);
        yield return new WaitForSeconds(landingTime);
        _animator.SetInteger(Status, 6);
        _roomAnimator.SetInteger("status", 1);
        takeOffFeedbacks?.StopFeedbacks();

        rotatingLaserFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(preLaserTime / 0.75f);
        _cablesAnimator.SetInteger(Status, 3);
        yield return new WaitForSeconds(waitForCrystal);
        // The laser instance is destroyed by this coroutine itself. With laserActive 8, it stays 8
        // seconds after spawning, the cables switch to status 4, and it is destroyed 1 second
        // later.
        var laser = Instantiate(underLaserController, rotatingLaserPoint.position, Unity.Mathematics.quaternion.identity);

        yield return new WaitForSeconds(laserActive/1);
        _cablesAnimator.SetInteger(Status, 4);
        yield return new WaitForSeconds(laserActive/8);
        Destroy(laser.gameObject);
        
        yield return new WaitForSeconds(waitForCrystal);
        _roomAnimator.SetInteger("status", 0);
        _animator.SetInteger(Status, 7);
        yield return new WaitForSeconds(recoverLaserTime / 0.75f);
        yield return new WaitForSeconds(timeOnIdle);
        Decide();
    }

    /// <summary>
    /// Uses the same approach to a charge point as Charge, then fires one bouncing laser from
    /// laserShotSpawn. The laser goes at 45 degrees when facing +x and at 135 degrees otherwise.
    /// Each laser is kept in _lasers so that death can remove it.
    /// </summary>
    private IEnumerator BouncingLaser()
    {
        _currentState = State.BouncingLaser;

        var transformLocalScale = transform.localScale;
        var dontTurn = false;
        Vector3 startPoint;
        Vector3 endPoint;
        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            startPoint = chargeLeftPoint.position;
            endPoint = chargeRightPoint.position;
            if (transform.position.x <= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }
        else
        {
            startPoint = chargeRightPoint.position;
            endPoint = chargeLeftPoint.position;
            if (transform.position.x >= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }
        startPoint.y = transform.position.y;
        endPoint.y = transform.position.y;
        if (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
        }

        while (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            transform.position = Vector3.MoveTowards(transform.position, startPoint, chargeGoStartPointSpeed * Time.deltaTime);
            yield return null;
        }

        _animator.SetInteger(Status, 12);
        yield return new WaitForSeconds(landingTime);
        if (!dontTurn)
        {
            transformLocalScale = transform.localScale;
            transformLocalScale.x *= -1f;
            _animator.SetInteger(Status, 1);
            yield return new WaitForSeconds(turnTime / 2 / 0.75f);
            _animator.SetInteger(Status, 0);
            transform.localScale = transformLocalScale;
        }
        takeOffFeedbacks?.StopFeedbacks();
        _animator.SetInteger(Status, 14);

        bouncingLaserFeedbacks.Initialization();
        bouncingLaserFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(preLaserShotTime / 0.75f);

        // The three branches wait and fire in the same way. When _healthPhasesIndex is 4 or more,
        // no branch matches, and only the animation and recovery waits run.
        if (_healthPhasesIndex < 2)
        {
            yield return new WaitForSeconds(chargeLaserShotTime);
            if (transform.localScale.x > 0)
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(45f, Vector3.forward)));
            else
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(135f, Vector3.forward)));
        }
        else if (_healthPhasesIndex < 3)
        {
            yield return new WaitForSeconds(chargeLaserShotTime);
            if (transform.localScale.x > 0)
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(45f, Vector3.forward)));
            else
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(135f, Vector3.forward)));
        }
        else if (_healthPhasesIndex < 4)
        {
            yield return new WaitForSeconds(chargeLaserShotTime);
            if (transform.localScale.x > 0)
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(45f, Vector3.forward)));
            else
                _lasers.Add(Instantiate(bouncingLaserPrefab, laserShotSpawn.transform.position, Quaternion.AngleAxis(135f, Vector3.forward)));
        }
        _animator.SetInteger(Status, 15);
        yield return new WaitForSeconds(recoverLaserShotTime / 0.75f);
        yield return new WaitForSeconds(timeOnIdle);
        Decide();
    }

    /// <summary>
    /// Disables contact damage, records the defeat, walks to the charge point on the boss's side of
    /// the King, plays the death animation, and 19 seconds later hands the level back. Which
    /// monologue appears, and which side flag is saved, depends on whether the boss ends left or
    /// right of the King.
    /// </summary>
    private IEnumerator Dead()
    {
        // Contact damage is turned off first, so the boss cannot hurt the player during the death
        // walk.
        foreach (var damageOnTouch in GetComponentsInChildren<DamageOnTouch>())
        {
            damageOnTouch.enabled = false;
        }
        ProgressController.Progress.saveBossDefeated(7);
        _currentState = State.Dead;
        var transformLocalScale = transform.localScale;
        var dontTurn = false;
        Vector3 startPoint;
        Vector3 endPoint;
        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            startPoint = chargeLeftPoint.position;
            endPoint = chargeRightPoint.position;
            if (transform.position.x <= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }
        else
        {
            startPoint = chargeRightPoint.position;
            endPoint = chargeLeftPoint.position;
            if (transform.position.x >= startPoint.x)
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x > 0)
                {
                    transformLocalScale.x = -Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
                dontTurn = true;
            }
            else
            {
                transformLocalScale = transform.localScale;
                if (transformLocalScale.x < 0)
                {
                    transformLocalScale.x = Mathf.Abs(transformLocalScale.x);
                    _animator.SetInteger(Status, 1);
                    yield return new WaitForSeconds(turnTime / 2 / 0.75f);
                    _animator.SetInteger(Status, 0);
                    transform.localScale = transformLocalScale;
                }
            }
        }
        startPoint.y = transform.position.y;
        endPoint.y = transform.position.y;
        if (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
        }
        while (!Mathf.Approximately(Vector3.Distance(transform.position, startPoint), 0))
        {
            transform.position = Vector3.MoveTowards(transform.position, startPoint, chargeGoStartPointSpeed * Time.deltaTime);
            yield return null;
        }
        _animator.SetInteger(Status, 12);
        yield return new WaitForSeconds(landingTime);
        if (!dontTurn)
        {
            transformLocalScale = transform.localScale;
            transformLocalScale.x *= -1f;
            _animator.SetInteger(Status, 1);
            yield return new WaitForSeconds(turnTime / 2 / 0.75f);
            _animator.SetInteger(Status, 0);
            transform.localScale = transformLocalScale;
        }
        _animator.SetInteger(Status, -1);
        takeOffFeedbacks?.StopFeedbacks();
        deathFeedbacks?.PlayFeedbacks();
        // The lasers were already destroyed in Decide before this coroutine started, so this only
        // empties the list.
        _lasers.Clear();
        yield return new WaitForSeconds(19);
        GetComponent<Collider2D>().enabled = false;
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
        if (transform.position.x < KingVariables._theKing.transform.position.x) {
            ESAsync.Save("CradleBossDiedLeft", true);
            // Passing true includes inactive objects, which is needed because the monologue object
            // is activated here. Only the first object with a matching name is activated.
            foreach(GameObject obj in FindObjectsOfType<GameObject>(true)) {
                if (obj.name == "MonologueKingLeft") {
                    obj.gameObject.SetActive(true);
                    break;
                }
            }
        } else {
            ESAsync.Save("CradleBossDiedRight", true);
            foreach(GameObject obj in FindObjectsOfType<GameObject>(true)) {
                if (obj.name == "MonologueKingRight") {
                    obj.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Second death sequence. It may walk to the center, then removes lasers, saws, the turret's
    /// brain and body, missile contact damage and all mines. On the next frame it starts the boss
    /// and room death animations, and after 17.3 seconds activates deathBossV2 and records the
    /// defeat.
    /// </summary>
    private IEnumerator DeadV2()
    {
        foreach (var damageOnTouch in GetComponentsInChildren<DamageOnTouch>())
        {
            damageOnTouch.enabled = false;
        }

        _currentState = State.Dead;
        
        var animationDistance = transform.position.x < centerPoint.position.x ? 1.15f : -1.15f;
        // Unlike Hands, the take-off, walk and landing all run only when the stop test fails at
        // the start, so a boss already behind the center stays in place.
        if (transform.position.x - centerPoint.position.x > -1.14f && transform.localScale.x < 0 || transform.position.x - centerPoint.position.x < 1.14f && transform.localScale.x > 0)
        {
            _animator.SetInteger(Status, 11);
            takeOffFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(takeOffTime);
            while (transform.position.x - centerPoint.position.x > -1.14f && transform.localScale.x < 0 || transform.position.x - centerPoint.position.x < 1.14f && transform.localScale.x > 0)
            {
                transform.position = Vector3.MoveTowards(transform.position, centerPoint.position + new Vector3(animationDistance, 0, 0), handsGoCenterPointSpeed * Time.deltaTime);
                yield return null;
            }

            _animator.SetInteger(Status, 12);
            yield return new WaitForSeconds(landingTime);
        }
        _animator.SetInteger(Status, 4);
        takeOffFeedbacks?.StopFeedbacks();
        deathFeedbacks?.PlayFeedbacks();

        foreach (CradleBossBouncingLaserController laser in _lasers)
        {
            if (laser) Destroy(laser.gameObject);
        }

        _lasers.Clear();

        // The saws were created in Spawn, which does so whenever modeV2 is set, as it is for this
        // sequence. Each saw gets 4 seconds to play its destroy trigger before being removed.
        _damageUp.GetComponent<Animator>().SetTrigger(AnimatorSawDestroy);
        _damageDown.GetComponent<Animator>().SetTrigger(AnimatorSawDestroy);
        Destroy(_damageUp, 4);
        Destroy(_damageDown, 4);

        if (_turretEnemy)
        {
            // The turret is raised 5 local units over 2 seconds. Its AIBrain component is
            // destroyed and its coroutines stopped so it cannot act while leaving, and the object
            // is destroyed after the same 2 seconds.
            _turretEnemy.transform.DOLocalMoveY(5f, 2f);
            Destroy(_turretEnemy.AIBrain);
            _turretEnemy.StopAllCoroutines();
            Destroy(_turretEnemy.gameObject, 2);
        }
        
        foreach (MissileController missile in FindObjectsOfType<MissileController>())
        {
            // Only each missile's DamageOnTouch is removed, so missiles already in flight remain
            // but no longer deal contact damage.
            Destroy(missile.GetComponentInChildren<DamageOnTouch>());
        }
        
        foreach (MineEnemyController mine in FindObjectsOfType<MineEnemyController>())
        {
            Destroy(mine.gameObject);
        }
        // Waiting one frame lets the destroyed components and objects be removed before the death
        // animations start.
        yield return null;
        _animator.SetInteger(Status, -2);
        _roomAnimator.SetTrigger(DeathV2);
        yield return new WaitForSeconds(17.3f);
        deathBossV2.SetActive(true);
        GetComponent<Collider2D>().enabled = false;
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
        ESAsync.Save("CradleBossDeadV2", true);
        ProgressController.Progress.saveBossDefeated(15);
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Runs on every hit. Once health is at or below _initialHealth, the damage just taken is added
    /// back and the state becomes Dead. The attack in progress is not stopped; Decide starts the
    /// death sequence when that attack ends.
    /// </summary>
    private void OnHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration)
    {
        if (health.CurrentHealth <= _initialHealth)
        {
            health.CurrentHealth += damage;
            _currentState = State.Dead;
        }
    }

    /// <summary>
    /// Picks uniformly among the attack keys with the lowest use count, and rerolls while the pick
    /// equals the previous attack. The reroll can only happen when two or more keys tie, so the
    /// loop always ends. For example, with counts {1:1, 2:1, 3:0, 4:0} and last attack 3, the
    /// candidates are 3 and 4 and the result is 4, and its count becomes 1.
    /// </summary>
    private int NextState() {
        var lowerValue = statesCount.Min(x => x.Value);
        var possibleStates = statesCount.Where(x => x.Value == lowerValue).ToDictionary(x => x.Key, x => x.Value);

        int result;
        if (possibleStates.Count > 1) {
            do
            {
                var index = Random.Range(0, possibleStates.Count);
                result = possibleStates.ElementAt(index).Key;
            } while (result == _lastState);
        } else {
            // With a single least-used key, that key is returned even if it matches _lastState.
            result = possibleStates.ElementAt(0).Key;
        }

        _lastState = result;
        statesCount[result] = statesCount[result]+1;
        return result;
    }

    /// <summary>
    /// Spawns the destroying platform 4.5 units below the center point and 0.06 units lower on z,
    /// then removes it after 4 seconds.
    /// </summary>
    private IEnumerator PopDestroyingPlat()
    {
        var destroingPlat = Instantiate(destroyingPlat, new Vector3(centerPoint.position.x, centerPoint.position.y - 4.5f, centerPoint.position.z - 0.06f), Unity.Mathematics.quaternion.identity);
        destroingPlat.SetActive(true);
        yield return new WaitForSeconds(4);
        Destroy(destroingPlat);
    }

    /// <summary>
    /// Entry point for other objects. It triggers the room's power-up animation and temporarily
    /// redirects the minion.
    /// </summary>
    public void ObtainCrystalArrow()
    {
        _roomAnimator.SetTrigger("bobPowerUp");
        StartCoroutine(ChangeFollowForSeconds());
    }

    /// <summary>
    /// Saves the bow's minion target and points it at the object named BobReference with the offset
    /// cancelled. After 4 seconds it switches the arrow, and after 4 more it restores the saved
    /// target and offset. The follow coroutine is restarted each time the target changes so the
    /// minion picks up the new target.
    /// </summary>
    private IEnumerator ChangeFollowForSeconds()
    {
        var kingTarget = KingVariables._bowController.minionTarget;
        KingVariables._bowController.minionTarget = GameObject.Find("BobReference");
        KingVariables._minion.cancelOffset = true;
        StartCoroutine(KingVariables._minion.SetFollowTarget());
        yield return new WaitForSeconds(4f);
        KingVariables._bowController.SwitchArrow();
        yield return new WaitForSeconds(4f);
        KingVariables._minion.cancelOffset = false;
        KingVariables._bowController.minionTarget = kingTarget;
        StartCoroutine(KingVariables._minion.SetFollowTarget());
    }
}
