/*
 * Runs a sword boss fight as a chain of coroutines driven by the Animator integer "status". Start
 * hides the puzzle gems and zeroes a use counter for each attack state, then Spawn plays one of
 * three intros. While the king drops in, the intros lower the camera's top boundary and hand the
 * saved value to KingIntroCoroutine to restore. After the intro, StatesLoop keeps asking NextState
 * for a state and awaits its coroutine until this component is disabled or its health dies.
 * Attacks alternate with puzzle rounds, in which the boss sheathes its sword and exposes one gem;
 * destroying the last gem kills the boss and saves the defeat.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;


public class SwordBossController : AIActionAeterna
{
    #region Enums

    /// <summary>
    /// Puzzle is never given a use counter, so it is only entered through the statesForPuzzle count
    /// in NextState, never by the least-used selection.
    /// </summary>
    private enum State
    {
        Falling,
        Cutting,
        Whirlwind,
        Puzzle
    }

    #endregion

    #region SeralizableClasses

    /// <summary>
    /// One puzzle round: the gem whose Health decides the outcome, its animator, the puzzle object
    /// whose child animators and feedbacks are driven, and how many seconds the round lasts.
    /// </summary>
    [System.Serializable]
    private class PuzzleGem
    {
        public Health healthGem;
        public Animator gemAnimator;
        public GameObject puzzle;
        public float puzzleTime;
    }

    #endregion

    #region Variables

    [SerializeField] private float introTime;
    [SerializeField] private float introKingAnimationTime;
    [SerializeField] private float fallingKingTime;
    [SerializeField] private float introSwordAnimationTime;
    [SerializeField] private Transform kingInitPos;
    [SerializeField] private ProCamera2DTriggerBoundaries boundaries;
    [SerializeField] private float introTopBoundaries;
    [SerializeField] private Collider2D healthCollider;

    [Header("FeedBacks")]
    [SerializeField] private MMFeedbacks kingIntroFeedbacks;
    [SerializeField] private MMFeedbacks sheatheFeedbacks;
    [SerializeField] private MMFeedbacks unsheatheFeedbacks;
    [SerializeField] private MMFeedbacks unsheatheStartFeedbacks;

    /// <summary>
    /// When this holds a State name, NextState returns that state on every call; the "NONE" entry
    /// added by StatesValues fails to parse, so normal selection runs.
    /// </summary>
    [SerializeField] [BoxGroup("States Loop")] [DropdownAttribute("StatesValues")]
    private string forceState;

    /// <summary>
    /// Number of attack states NextState returns before a Puzzle; with 3, the fourth state chosen
    /// is Puzzle, so a puzzle comes every fourth round.
    /// </summary>
    [SerializeField] [BoxGroup("States Loop")]
    private int statesForPuzzle = 3;

    [Header("Settings")]
    [SerializeField] [BoxGroup("Falling State")]
    private float fallingCount;

    [SerializeField] [BoxGroup("Falling State")]
    private float warningDuration;

    [SerializeField] [BoxGroup("Falling State")]
    private float betweenAttacksDelay;

    [Header("References")]
    [SerializeField] [BoxGroup("Falling State")]
    private GameObject fallingIndicator;

    [SerializeField] [BoxGroup("Falling State")]
    private Transform fallingTopLeftLimit;

    [SerializeField] [BoxGroup("Falling State")]
    private Transform fallingTopRightLimit;

    [Header("Feedbacks")]
    [SerializeField] [BoxGroup("Falling State")]
    private MMFeedbacks fallingWarningFeedbacks;

    [SerializeField] [BoxGroup("Falling State")]
    private MMFeedbacks fallingFeedbacks;

    [Header("Settings")]
    [SerializeField] [BoxGroup("Cutting State")]
    private float cuttingCount;

    [SerializeField] [BoxGroup("Cutting State")]
    private float cuttingWarningDuration;

    [SerializeField] [BoxGroup("Cutting State")]
    private float cuttingDuration;

    [SerializeField] [BoxGroup("Cutting State")]
    private float cuttingRecoverDuration;

    [Header("References")]
    [SerializeField] [BoxGroup("Cutting State")]
    private Transform cuttingLeftPoint;

    [SerializeField] [BoxGroup("Cutting State")]
    private Transform cuttingRightPoint;

    [Header("Feedbacks")]
    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingLeftWarningFeedbacks;

    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingRightWarningFeedbacks;

    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingEnterFeedbacks;

    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingExitFeedbacks;

    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingFeedbacks;

    [SerializeField] [BoxGroup("Cutting State")]
    private MMFeedbacks cuttingRecoverFeedbacks;

    [Header("Settings")] [SerializeField] [BoxGroup("Whirlwind State")]
    private float whirlwindPullForceUngrounded;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private float whirlwindPullForceGrounded;

    /// <summary>
    /// Used instead of the grounded pull while the king is on the ground and steering away from the
    /// boss.
    /// </summary>
    [SerializeField] [BoxGroup("Whirlwind State")]
    private float whirlwindPullCounterForceGrounded;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private float whirlwindDuration;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private float whirlwindLaserAmount;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private float timeBetweenLasers;

    [Header("Prefabs")] [SerializeField] [BoxGroup("Whirlwind State")]
    private GameObject whirlwindLaserPrefab;

    [Header("References")] [SerializeField] [BoxGroup("Whirlwind State")]
    private Transform whirlwindSwordPoint;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private Transform whirlwindLaserLeftLimit;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private Transform whirlwindLaserRightLimit;

    [Header("Feedbacks")] [SerializeField] [BoxGroup("Whirlwind State")]
    private MMFeedbacks whirlwindPreFeedbacks;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private MMFeedbacks whirlwindFeedbacks;

    [SerializeField] [BoxGroup("Whirlwind State")]
    private MMFeedbacks whirlwindRecoverFeedbacks;
    
    [Header("Settings")] [SerializeField] [BoxGroup("Puzzle State")]
    private float bossGraceTime;

    [Header("References")] [SerializeField] [BoxGroup("Puzzle State")]
    private Transform puzzleSwordPoint;

    [SerializeField, ReorderableList] [BoxGroup("Puzzle State")]
    private PuzzleGem[] puzzleList;

    [SerializeField] [BoxGroup("Puzzle State")]
    private ProCamera2DTriggerBoundaries bossBoundaries;
    
    [Header("Feedbacks")] [SerializeField] [BoxGroup("Puzzle State")]
    private MMFeedbacks puzzleFeedbacks;
    [SerializeField] [BoxGroup("Puzzle State")]
    private MMFeedbacks puzzleHitFeedbacks;
    [SerializeField] [BoxGroup("Puzzle State")]
    private MMFeedbacks puzzleDeathFeedbacks;
    [SerializeField] [BoxGroup("Puzzle State")]
    private MMFeedbacks puzzleOutFeedbacks;

    /// <summary>
    /// The state being run; NextState excludes it from the next attack pick. Its default is
    /// Falling, so the first pick is Cutting or Whirlwind.
    /// </summary>
    private State _currentState;
    /// <summary>
    /// Times each attack state has been chosen; NextState only picks among the lowest counts, which
    /// spreads attacks evenly.
    /// </summary>
    private readonly Dictionary<State, int> _stateCounter = new Dictionary<State, int>();
    /// <summary>
    /// Attacks chosen since the last Puzzle; reset to 0 when NextState returns Puzzle.
    /// </summary>
    private int _statesForPuzzleCounter = 0;

    private PuzzleGem _currentPuzzle;

    /// <summary>
    /// The values set on this parameter below are 0 between moves, 1 drop, 2 cut, 3 cut recovery, 4
    /// whirlwind, 5 whirlwind recovery, 6 puzzle entry, 7 gem lost, 8 death and 10 intro unsheathe.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorSheathe = Animator.StringToHash("sheathe");
    private static readonly int AnimatorDestroy = Animator.StringToHash("destroy");
    private static readonly int KingAnimatorHurt = Animator.StringToHash("Hurt");

    private FreezeKingScript _freezeKingScript;

    #endregion

    #region Behaviour

    protected override void Awake()
    {
        base.Awake();
        // Replaces whatever base.Awake assigned; GetComponentInParent checks this object first,
        // then its ancestors. FreezeKingScript must sit on this same object.
        animator = GetComponentInParent<Animator>();
        _freezeKingScript = GetComponent<FreezeKingScript>();
    }

    protected override void Start()
    {
        base.Start();
        // Gems stay hidden until PuzzleState activates the one in play.
        foreach (PuzzleGem gem in puzzleList) gem.healthGem.gameObject.SetActive(false);
        foreach (State state in System.Enum.GetValues(typeof(State)))
        {
            if (state != State.Puzzle) _stateCounter[state] = 0;
        }

        // Spawn starts the fight and, unless the boss is already recorded as dead, StatesLoop.
        StartCoroutine(Spawn());
    }

    #endregion

    #region SpawnCoroutine

    private IEnumerator Spawn()
    {
        float topBoundaries;
        //Intro and King 3 first cases
        if (ESAsync.KeyExists("TowerLightBossDead"))
        {
            animator.SetLayerWeight(3, 0);
            animator.SetLayerWeight(2, 0);
            animator.SetLayerWeight(1, 0);
            animator.SetTrigger("Portal");
            
            _freezeKingScript.FreezeKing();

            kingIntroFeedbacks?.PlayFeedbacks();

            KingVariables._theKing.transform.position = kingInitPos.position;

            _freezeKingScript.GravityOff();

            // The current top boundary is kept so KingIntroCoroutine can restore it once the king
            // has fallen in.
            topBoundaries = boundaries.TopBoundary;
            boundaries.TopBoundary = introTopBoundaries;
            animator.SetInteger(AnimatorStatus, 0);

            yield return new WaitForSeconds(introKingAnimationTime);
            StartCoroutine(KingIntroCoroutine(topBoundaries));
            
            yield break;
        }

        // KilledByBoss is false on a first attempt, so the full intro runs and the king's health
        // is refilled. KingIntroCoroutine sets it to true, so a reload after dying takes the
        // shorter branch.
        if (!GameManager.Instance.KilledByBoss)
        {
            _freezeKingScript.FreezeKing();

            kingIntroFeedbacks?.PlayFeedbacks();

            KingVariables._theKing.transform.position = kingInitPos.position;

            _freezeKingScript.GravityOff();

            topBoundaries = boundaries.TopBoundary;
            boundaries.TopBoundary = introTopBoundaries;
            animator.SetInteger(AnimatorStatus, 0);

            yield return new WaitForSeconds(introKingAnimationTime);
            StartCoroutine(KingIntroCoroutine(topBoundaries));

            KingVariables._health.CurrentHealth = (KingVariables._health.MaximumHealth);

            // This matches the wait inside KingIntroCoroutine, so the sword animation starts about
            // when the king is released.
            yield return new WaitForSeconds(fallingKingTime);

            unsheatheStartFeedbacks?.Initialization();
            unsheatheStartFeedbacks?.PlayFeedbacks();
            animator.SetInteger(AnimatorStatus, 10);

            yield return new WaitForSeconds(introSwordAnimationTime);
        }
        else
        {
            // Retry intro: the unsheathe starts at once with no king animation wait, and the
            // lowered boundary is copied to NumericBoundaries straight away.
            unsheatheStartFeedbacks?.Initialization();
            unsheatheStartFeedbacks?.PlayFeedbacks();
            animator.SetInteger(AnimatorStatus, 10);

            _freezeKingScript.FreezeKing();

            KingVariables._theKing.transform.position = kingInitPos.position;

            _freezeKingScript.GravityOff();

            topBoundaries = boundaries.TopBoundary;
            boundaries.TopBoundary = introTopBoundaries;
            boundaries.NumericBoundaries.TopBoundary = boundaries.TopBoundary;
            StartCoroutine(KingIntroCoroutine(topBoundaries));

            yield return new WaitForSeconds(introSwordAnimationTime);
        }

        //Start states loop
        animator.SetTrigger("triggerSheathe");
        yield return StartCoroutine(UnsheatheStart());
        // From here a player death reloads the level, and the stored point of entry places the
        // king at entry 0 facing right.
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        GameManager.Instance.StorePointsOfEntry(SceneManager.GetActiveScene().name,
            0, Character.FacingDirections.Right);
        // Stores the king's health as 30 per heart, read from "nHearts" with 0 as default; 4
        // hearts give 120.
        ESAsync.Save("currentHealth", ESAsync.Load<int>("nHearts", 0)*30);
        StartCoroutine(StatesLoop());
    }

    /// <summary>
    /// Turns gravity back on so the king drops from kingInitPos, waits fallingKingTime, then frees
    /// the king and restores the top boundary on both boundary objects. Marking KilledByBoss here
    /// makes later loads use the retry intro until the boss dies.
    /// </summary>
    private IEnumerator KingIntroCoroutine(float boundariesTop)
    {
        _freezeKingScript.GravityOn();

        yield return new WaitForSeconds(fallingKingTime);

        _freezeKingScript.UnFreezeKing();
        boundaries.TopBoundary = boundariesTop;
        boundaries.NumericBoundaries.TopBoundary = boundaries.TopBoundary;
        GameManager.Instance.KilledByBoss = true;
    }

    private IEnumerator StatesLoop()
    {
        do
        {
            // Each state coroutine is awaited in full, so only one attack or puzzle runs at a
            // time; the exit check runs only between states.
            State state = NextState();
            switch (state)
            {
                case State.Falling:
                    yield return StartCoroutine(FallingState());
                    break;
                case State.Cutting:
                    yield return StartCoroutine(CuttingState());
                    break;
                case State.Whirlwind:
                    yield return StartCoroutine(WhirlwindState());
                    break;
                case State.Puzzle:
                    yield return StartCoroutine(PuzzleState());
                    break;
                default:
                    yield return null;
                    break;
            }
        } while (this.isActiveAndEnabled && health.IsAlive);
    }

    #endregion

    #region Falling

    private IEnumerator FallingState()
    {
        _currentState = State.Falling;

        Vector3 resetPos = transform.position;
        // Each drop aims at where the king is heading: x = king x + speed.x × random 0 to 1.25. At
        // king x 5 and speed 4 with a roll of 0.5, it aims at x 7, then clamps between the two top
        // limits. The y value always comes from the top-left limit.
        for (int i = 0; i < fallingCount; i++)
        {
            Vector3 initPoint = fallingTopLeftLimit.position;
            initPoint.x = KingVariables._theKing.transform.position.x +
                          (KingVariables._corgiController.Speed.x != 0
                              ? KingVariables._corgiController.Speed.x * Random.Range(0, 1.25f)
                              : 0);
            initPoint.x = Mathf.Clamp(initPoint.x, fallingTopLeftLimit.position.x, fallingTopRightLimit.position.x);

            fallingIndicator.SetActive(true);
            Vector3 pos = fallingIndicator.transform.position;
            pos.x = initPoint.x;
            fallingIndicator.transform.position = pos;

            //Warning
            fallingWarningFeedbacks?.Initialization();
            fallingWarningFeedbacks?.PlayFeedbacks();

            // The indicator stays at the target x for warningDuration before the boss teleports
            // there.
            yield return new WaitForSeconds(warningDuration);

            animator.SetInteger(AnimatorStatus, 0);
            // The frame wait lets the animator take status 0 before the boss is moved, so the drop
            // begins from a reset state.
            yield return null;
            fallingIndicator.SetActive(false);

            transform.position = initPoint;
            animator.SetInteger(AnimatorStatus, 1);

            fallingFeedbacks?.Initialization();
            fallingFeedbacks?.PlayFeedbacks();

            // Waits a frame so the animator can process status 1 before the length of its current
            // layer-0 state is read. The warning time is then subtracted from that length.
            yield return null;
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length - warningDuration);

            yield return new WaitForSeconds(betweenAttacksDelay);
        }

        // After the last drop the boss returns to where it stood before the state began.
        yield return new WaitForSeconds(warningDuration);
        animator.SetInteger(AnimatorStatus, 0);
        yield return null;
        transform.position = resetPos;
    }

    #endregion

    #region CuttingState

    private IEnumerator CuttingState()
    {
        _currentState = State.Cutting;

        cuttingEnterFeedbacks?.Initialization();
        cuttingEnterFeedbacks?.PlayFeedbacks();
        Vector3 scale = transform.localScale;
        bool leftSide;

        // The first cut goes to the side whose cutting point is nearer the king; later cuts choose
        // a side at random.
        if (Vector2.Distance(cuttingLeftPoint.position, KingVariables._theKing.transform.position) <
            Vector2.Distance(cuttingRightPoint.position, KingVariables._theKing.transform.position))
        {
            leftSide = true;
        }
        else
        {
            leftSide = false;
        }

        for (int i = 0; i < cuttingCount; i++)
        {
            // Random.Range with int bounds excludes the upper one, so this is 0 or 1: 0 cuts
            // right, 1 cuts left.
            int result = Random.Range(0, 2);

            if (i > 0)
            {
                if (result == 0) leftSide = false;
                else leftSide = true;
            }

            //Warning
            cuttingLeftWarningFeedbacks?.Initialization();
            cuttingRightWarningFeedbacks?.Initialization();
            if (leftSide)
            {
                transform.localScale = scale;
            }
            else
            {
                // Cutting right mirrors the boss by negating its x scale. The original scale is
                // put back after each cut.
                transform.localScale = new Vector3(scale.x * -1, scale.y, scale.z);
            }

            (leftSide ? cuttingLeftWarningFeedbacks : cuttingRightWarningFeedbacks)?.PlayFeedbacks();

            yield return new WaitForSeconds(cuttingWarningDuration);

            animator.SetInteger(AnimatorStatus, 2);

            cuttingFeedbacks?.Initialization();
            cuttingFeedbacks?.PlayFeedbacks();

            yield return new WaitForSeconds(cuttingDuration);

            animator.SetInteger(AnimatorStatus, 3);
            cuttingRecoverFeedbacks?.Initialization();
            cuttingRecoverFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(cuttingRecoverDuration);

            animator.SetInteger(AnimatorStatus, 0);
            transform.localScale = scale;
            yield return null;
        }

        // The enter feedbacks are only stopped after every cut has played.
        cuttingEnterFeedbacks?.StopFeedbacks();
        cuttingExitFeedbacks?.Initialization();
        cuttingExitFeedbacks?.PlayFeedbacks();
    }

    #endregion

    #region WhirlwindState

    private IEnumerator WhirlwindState()
    {
        _currentState = State.Whirlwind;

        whirlwindPreFeedbacks?.Initialization();
        whirlwindPreFeedbacks?.PlayFeedbacks();

        // The extension coroutine is awaited with layer 0 and status 4 before the wind and lasers
        // start.
        yield return StartCoroutine(animator.SetIntAndWait(0, AnimatorStatus, 4));

        whirlwindFeedbacks?.Initialization();
        whirlwindFeedbacks?.PlayFeedbacks();

        //Spawn both
        StartCoroutine(WhirlwindLasers());
        Coroutine forceCoroutine = StartCoroutine(WhirlwindForce());

        yield return new WaitForSeconds(whirlwindDuration);

        //Stop both
        StopCoroutine(forceCoroutine);
        // Stopping the coroutine only ends the pull, so the wind effect applied to the character
        // is cleared here as well.
        KingVariables._Character.StopWind();

        whirlwindPreFeedbacks?.StopFeedbacks();
        whirlwindFeedbacks?.StopFeedbacks();
        whirlwindRecoverFeedbacks?.Initialization();
        whirlwindRecoverFeedbacks?.PlayFeedbacks();

        yield return StartCoroutine(animator.SetIntAndWait(0, AnimatorStatus, 5));
        animator.SetInteger(AnimatorStatus, 0);
        yield return null;
    }

    /// <summary>
    /// Spawns each laser at a random point on the line between the two limits; Random.value 0.5
    /// gives the midpoint.
    /// </summary>
    private IEnumerator WhirlwindLasers()
    {
        for (int i = 0; i < whirlwindLaserAmount; i++)
        {
            Vector3 position =
                Vector3.Lerp(whirlwindLaserLeftLimit.position, whirlwindLaserRightLimit.position, Random.value);
            Instantiate(whirlwindLaserPrefab, position, Quaternion.identity);

            yield return new WaitForSeconds(timeBetweenLasers);
        }
    }

    /// <summary>
    /// Pulls the king toward the boss every frame while this component is active. Frames where the
    /// king is dashing or hurt are skipped with no force.
    /// </summary>
    private IEnumerator WhirlwindForce()
    {
        do
        {
            if (KingVariables._Character.MovementState.CurrentState == CharacterStates.MovementStates.Dashing ||
                KingVariables._kingAnimator.GetBool(KingAnimatorHurt))
            {
                yield return null;
            }
            else
            {
                float force;

                if (KingVariables._corgiController.State.IsGrounded)
                {
                    // The king is steering away from the boss when he is left of it with negative
                    // input, or right of it with positive input. In that case the grounded counter
                    // force replaces the normal pull.
                    if ((KingVariables._theKing.transform.position.x < transform.position.x &&
                         KingVariables._characterHorizontalMovement._horizontalMovement < 0) ||
                        (KingVariables._theKing.transform.position.x >= transform.position.x &&
                         KingVariables._characterHorizontalMovement._horizontalMovement > 0))
                    {
                        // Each clamp tops the force already on the king up to the target, never
                        // past it and never against the pull. With a target of 10 and 6 already
                        // applied, 4 is added; with 12 applied, 0 is added.
                        if (KingVariables._theKing.transform.position.x < transform.position.x)
                            force = Mathf.Clamp(whirlwindPullCounterForceGrounded -
                                                KingVariables._corgiController.ForcesApplied.x,
                                0, whirlwindPullCounterForceGrounded);
                        else
                            force = Mathf.Clamp(-whirlwindPullCounterForceGrounded -
                                                KingVariables._corgiController.ForcesApplied.x,
                                -whirlwindPullCounterForceGrounded, 0);
                    }
                    else if (KingVariables._theKing.transform.position.x < transform.position.x)
                    {
                        force = Mathf.Clamp(whirlwindPullForceGrounded - KingVariables._corgiController.ForcesApplied.x,
                            0,
                            whirlwindPullForceGrounded);
                    }
                    else
                    {
                        // Right of the boss the pull is negative: a target of -10 with -3 applied
                        // gives -7, clamped within -10 to 0.
                        force = Mathf.Clamp(-whirlwindPullForceGrounded - KingVariables._corgiController.ForcesApplied.x,
                            -whirlwindPullForceGrounded, 0);
                    }
                }
                else if (KingVariables._theKing.transform.position.x < transform.position.x)
                {
                    force = Mathf.Clamp(whirlwindPullForceUngrounded - KingVariables._corgiController.ForcesApplied.x,
                        0, whirlwindPullForceUngrounded);
                }
                else
                {
                    force = Mathf.Clamp(-whirlwindPullForceUngrounded - KingVariables._corgiController.ForcesApplied.x,
                        -whirlwindPullForceUngrounded, 0);
                }

                // The force is scaled by the frame's delta time and time scale, so the push
                // follows frame time and slow-motion.
                KingVariables._corgiController.AddHorizontalForce(
                    force * Time.timeScale * Time.deltaTime);
                // Receives the unscaled force value.
                KingVariables._Character.ApplyWind(force);
                yield return null;
            }
        } while (this.isActiveAndEnabled);
    }

    #endregion

    #region PuzzleState

    private IEnumerator PuzzleState()
    {
        _currentState = State.Puzzle;
        // The puzzle opens by awaiting status 6 on layer 0, then sheathing the sword.
        yield return StartCoroutine(animator.SetIntAndWait(0, AnimatorStatus, 6));

        yield return StartCoroutine(Sheathe());

        // The camera's top limit is lifted for the round and restored only after a round that does
        // not end the fight.
        bossBoundaries.UseTopBoundary = false;
        bossBoundaries.NumericBoundaries.UseTopBoundary = false;
        // Gems are used in list order; each round takes the first one still alive. With none alive
        // the coroutine ends here.
        _currentPuzzle = puzzleList.FirstOrDefault(p => p.healthGem.IsAlive);
        if (_currentPuzzle == null) yield break;

        // The boss's own hit collider is off during the round, so only the gem can take damage.
        healthCollider.enabled = false;
        _currentPuzzle.healthGem.gameObject.SetActive(true);
        _currentPuzzle.gemAnimator.SetInteger("status", 0);

        foreach (Animator puzzleAnimator in _currentPuzzle.puzzle.GetComponentsInChildren<Animator>())
        {
            puzzleAnimator.SetInteger(AnimatorStatus, 2);
        }

        foreach (var feedback in _currentPuzzle.puzzle.GetComponentsInChildren<MMFeedbacks>())
        {
            feedback?.Initialization();
            feedback?.PlayFeedbacks();
        }

        var time = Time.time;
        puzzleFeedbacks?.Initialization();
        puzzleFeedbacks?.PlayFeedbacks();
        // The round ends when puzzleTime seconds of Time.time have passed, which follows the time
        // scale, or when the gem dies, whichever comes first.
        yield return new WaitWhile(() => Time.time - time < _currentPuzzle.puzzleTime && _currentPuzzle.healthGem.IsAlive);


        foreach (Animator puzzleAnimator in _currentPuzzle.puzzle.GetComponentsInChildren<Animator>())
        {
            puzzleAnimator.SetInteger(AnimatorStatus, 0);
        }

        // The grace wait runs after the puzzle animators are reset and before the gem is hidden
        // and the boss collider comes back.
        yield return new WaitForSeconds(bossGraceTime);

        _currentPuzzle.gemAnimator.SetInteger("status", -1);
        _currentPuzzle.healthGem.gameObject.SetActive(false);
        healthCollider.enabled = true;

        if (!_currentPuzzle.healthGem.IsAlive)
        {
            puzzleDeathFeedbacks?.Initialization();
            puzzleDeathFeedbacks?.PlayFeedbacks();
            
            if (_currentPuzzle.healthGem.TryGetComponent(out Animator gemDestroyAnimator))
                gemDestroyAnimator.SetBool(AnimatorDestroy, true);
            // Other gems still alive means the fight continues with status 7. Otherwise the death
            // sequence runs.
            if (puzzleList.Any(p => p.healthGem.IsAlive))
            {
                puzzleHitFeedbacks?.Initialization();
                puzzleHitFeedbacks?.PlayFeedbacks();

                yield return StartCoroutine(animator.SetIntAndWait(0, AnimatorStatus, 7));
            }
            else
            {
                // Death plays on layer 4 raised to full weight. The layer-0 status 8 coroutine is
                // started without waiting, sword layers 1-3 are cleared, and only the layer-4 wait
                // is awaited.
                animator.SetLayerWeight(4, 1);
                StartCoroutine(animator.SetIntAndWait(0, AnimatorStatus, 8));

                animator.SetLayerWeight(3, 0);
                animator.SetLayerWeight(2, 0);
                animator.SetLayerWeight(1, 0);
                
                yield return StartCoroutine(animator.SetIntAndWait(4, AnimatorStatus, 8));
                
                // After the kill, KilledByBoss is cleared and the defeat is stored in progress and
                // in the "TowerLightBossDead" key that Spawn checks. The coroutine then ends
                // without unsheathing.
                health.Kill();
                GameManager.Instance.KilledByBoss = false;
                ProgressController.Progress.saveBossDefeated(3);
                
                ESAsync.Save("TowerLightBossDead", true);
                
                yield break;
            }
        }
        else
        {
            // The gem survived the timer, so the round just closes and the sword is drawn again.
            puzzleOutFeedbacks?.Initialization();
            puzzleOutFeedbacks?.PlayFeedbacks();
        }

        yield return StartCoroutine(Unsheathe());

        bossBoundaries.UseTopBoundary = true;
        bossBoundaries.NumericBoundaries.UseTopBoundary = true;
        animator.SetInteger(AnimatorStatus, 0);
        yield return null;
    }

    #endregion

    #region MethodsButtons

    /// <summary>
    /// Fades sword layer 1 out over half the length of layer 3's current state, then fades layers 1
    /// and 2 in together over the same time. Both end at weight 1, and the whole change takes about
    /// one full state length.
    /// </summary>
    private IEnumerator Sheathe()
    {
        animator.SetBool(AnimatorSheathe, true);
        yield return null;
        sheatheFeedbacks?.Initialization();
        sheatheFeedbacks?.PlayFeedbacks();
        float waitTime = animator.GetCurrentAnimatorStateInfo(3).length / 2;
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
            }, 1f, 0, waitTime)
            .WaitForCompletion();
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
                animator.SetLayerWeight(2, value);
            }, 0, 1f, waitTime)
            .WaitForCompletion();
    }

    private IEnumerator Unsheathe()
    {
        // The frame wait lets the animator apply the bool before the layer-3 state length is read.
        animator.SetBool(AnimatorSheathe, false);
        yield return null;
        float waitTime = animator.GetCurrentAnimatorStateInfo(3).length / 2;

        // Reverses Sheathe: layers 1 and 2 fade out together, then only layer 1 fades back in, so
        // the sword ends with layer 1 at 1 and layer 2 at 0.
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
                animator.SetLayerWeight(2, value);
            }, 1f, 0, waitTime)
            .WaitForCompletion();
        unsheatheFeedbacks?.Initialization();
        unsheatheFeedbacks?.PlayFeedbacks();
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
            }, 0, 1f, waitTime)
            .WaitForCompletion();
    }

    /// <summary>
    /// The same fade as Unsheathe, but timed from layer 0's current state after the
    /// "triggerSheathe" trigger. It then holds for introTime before the states loop begins.
    /// </summary>
    private IEnumerator UnsheatheStart()
    {
        yield return null;
        float waitTime = animator.GetCurrentAnimatorStateInfo(0).length / 2;
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
                animator.SetLayerWeight(2, value);
            }, 1f, 0, waitTime)
            .WaitForCompletion();
        yield return DOTween.To(value =>
            {
                animator.SetLayerWeight(1, value);
            }, 0, 1f, waitTime)
            .WaitForCompletion();

        yield return new WaitForSeconds(introTime);
    }

    #endregion

    #region Utility

    /// <summary>
    /// Puzzle is returned once the counter reaches statesForPuzzle, and the counter resets.
    /// Otherwise the attack is drawn at random among the least-used attacks, other than the current
    /// state. At the start all counts are 0 and the current state is Falling, so the draw is
    /// between Cutting and Whirlwind.
    /// </summary>
    private State NextState()
    {
        if (System.Enum.TryParse(forceState, out State forcedState)) return forcedState;
        if (_statesForPuzzleCounter >= statesForPuzzle)
        {
            _statesForPuzzleCounter = 0;
            return State.Puzzle;
        }

        _statesForPuzzleCounter++;

        // Min is measured over every counted attack, including the current state, before the
        // current state is filtered out.
        State[] normalStates = _stateCounter.Where(pair => pair.Key != _currentState &&
                                                           pair.Value == _stateCounter.Min(p => p.Value))
            .Select(pair => pair.Key).ToArray();
        State chosenState = normalStates[Random.Range(0, normalStates.Length)];
        _stateCounter[chosenState]++;
        return chosenState;
    }

    /// <summary>
    /// Supplies the dropdown names for forceState: "NONE" first, then each State name.
    /// </summary>
    private List<string> StatesValues()
    {
        List<string> states = System.Enum.GetNames(typeof(State)).ToList();
        states.Insert(0, "NONE");
        return states;
    }

    #endregion
}
