/*
 * Drives a boss fight as a chain of coroutines. Start sets health from the game difficulty and
 * starts Spawn, which plays the intro and dialogue, waits for isSpawnAnimationDone, and then
 * starts StatesLoop. StatesLoop asks NextState for an attack and runs that attack's coroutine to
 * its end before picking again, while helper coroutines fire projectiles, lasers and aura steps
 * alongside. Once health is no longer alive, the loop ends with a hard bullet hell phase, a
 * dialogue block, a wait for Death, and DeathState, which saves progress and hands the camera
 * back. Hit callbacks raise _damaged, LateUpdate clears it each frame, and the Genkidama charge
 * reads it to dodge or cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.Feedbacks;
using MoreMountains.CorgiEngine;
using NaughtyAttributes;
using UnityEngine;
using Fungus;
using Random = UnityEngine.Random;

/// <summary>
/// Uses health, characterAnimator and enemyBody from the IController base, together with the
/// serialized fields and per-attack config objects below.
/// </summary>
public class QueenGeneralBossController : IController
{
    #region Variables

    /// <summary>
    /// Attack phases. NextState only picks among the six listed in _stateCounter; Spawn,
    /// HardBulletHell and Death are entered from Start or the end of StatesLoop, or through
    /// forceState.
    /// </summary>
    private enum State
    {
        Spawn,
        Genkidama,
        GuidedShot,
        MultiShot,
        BulletHell,
        Seals,
        Rebound,
        HardBulletHell,
        Death
    }

    #region Animator

    /// <summary>
    /// Integer parameter whose value selects the animation per phase: -1 during the intro, 0
    /// between attacks, 7 for the Genkidama charge and 8 when it is cancelled, 1 guided shot, 2
    /// multi shot, 3 then 4 rebound, 5 then 6 bullet hell, 9 seals, 12, 13 and 14 for the hard
    /// bullet hell, and 15 on death.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorGenkiFake = Animator.StringToHash("GenkiFakeTrigger");
    /// <summary>
    /// Float from 0 to 1 tracking Genkidama charge progress; held at 1 when the charge completes
    /// and set back to 0 on cancel or after release.
    /// </summary>
    private static readonly int AnimatorGenkiChargeStatus = Animator.StringToHash("GenkiChargeStatus");
    private static readonly int AnimatorGuidedShot = Animator.StringToHash("GuidedShotTrigger");
    private static readonly int AnimatorMultiShot = Animator.StringToHash("MultiShotTrigger");
    /// <summary>
    /// Which of the four seal poses, 1 to 4, is shown; set to 0 when the seals phase ends.
    /// </summary>
    private static readonly int AnimatorSeal = Animator.StringToHash("seal");
    private static readonly int AnimatorReboundShot = Animator.StringToHash("ReboundShotTrigger");
    /// <summary>
    /// Steps 1 to 3 are set by HardBHAura during the hard bullet hell, and 4 after its last burst.
    /// </summary>
    private static readonly int AnimatorExtraAuraStatus = Animator.StringToHash("ExtraAuraStatus");

    #endregion

    /// <summary>
    /// Health used on Easy; Start copies the value matching the difficulty into initial, maximum
    /// and current health.
    /// </summary>
    [SerializeField]
    private int easyHealth;
    [SerializeField]
    private int normalHealth;
    [SerializeField]
    private int hardHealth;

    /// <summary>
    /// Runs the dialogue blocks BeforeCombat, AlreadyDone and AfterCombat.
    /// </summary>
    [Header("Common References")]
    [SerializeField]
    private Flowchart _flowchart;
    /// <summary>
    /// Body moved to the boss's old spot and spun when she teleports away during a Genkidama dodge
    /// or cancel.
    /// </summary>
    [SerializeField]
    private Rigidbody2D stump;
    /// <summary>
    /// The damage floor and walls are only shown during the rebound phase, which tweens them into
    /// place and back before hiding them.
    /// </summary>
    [SerializeField]
    private Transform damageFloor;
    [SerializeField]
    private Transform damageWallR;
    [SerializeField]
    private Transform damageWallL;
    /// <summary>
    /// Moved onto the king every frame in Update.
    /// </summary>
    [SerializeField]
    private Transform armIK;
    /// <summary>
    /// Turned on in Start for the whole fight; DeathState turns it off and makes
    /// defaultCameraBoundaries take over with a one-second transition.
    /// </summary>
    [SerializeField]
    private ProCamera2DTriggerBoundaries boosCameraBoundaries;
    [SerializeField]
    private ProCamera2DTriggerBoundaries defaultCameraBoundaries;
    
    /// <summary>
    /// One config object per attack, each holding that attack's timings, spawn points, prefabs and
    /// feedbacks.
    /// </summary>
    [Header("States Settings")]
    [SerializeField]
    private SpawnConfig spawnConfig = new SpawnConfig();
    [SerializeField]
    private GenkidamaConfig genkidamaConfig = new GenkidamaConfig();
    [SerializeField]
    private GuidedShotConfig guidedShotConfig = new GuidedShotConfig();
    [SerializeField]
    private MultiShotConfig multiShotConfig = new MultiShotConfig();
    [SerializeField]
    private BulletHellConfig bulletHellConfig = new BulletHellConfig();
    [SerializeField]
    private SealsConfig sealsConfig = new SealsConfig();
    [SerializeField]
    private ReboundConfig reboundConfig = new ReboundConfig();
    [SerializeField]
    private HardBulletHellConfig hardBulletHellConfig = new HardBulletHellConfig();

    /// <summary>
    /// Shared teleport effects, played on arrival, on departure, and as a warning before she
    /// reappears during the guided shot.
    /// </summary>
    [Space]
    [Header("Common Feedbacks")]
    [SerializeField]
    private MMFeedbacks teleportInFeedbacks;
    [SerializeField]
    private MMFeedbacks teleportOutFeedbacks;
    [SerializeField]
    private MMFeedbacks teleportWarningFeedbacks;

    /// <summary>
    /// Filled from the StatesValues dropdown; any entry that parses as a State replaces the normal
    /// choice in NextState on every pick.
    /// </summary>
    [Header("Debug")]
    [SerializeField]
    [Dropdown("StatesValues")]
    private string forceState;

    private State _lastState;
    /// <summary>
    /// Starts as Spawn, the enum default; NextState leaves it out of the candidates so a normally
    /// chosen attack never runs twice in a row.
    /// </summary>
    private State _currentState;
    /// <summary>
    /// After each side pick it is true exactly when the boss was placed in the left-side area, and
    /// each teleport moves her to the opposite area.
    /// </summary>
    private bool _inLeftSide;
    /// <summary>
    /// Set by the hit callbacks, read by the Genkidama charge loop and cleared in LateUpdate, so it
    /// marks a hit on the current frame only.
    /// </summary>
    private bool _damaged;
    /// <summary>
    /// Set by Death; the end of StatesLoop waits on it before running DeathState.
    /// </summary>
    private bool _death;
    /// <summary>
    /// Set by isSpawnAnimationDone; Spawn waits on it before the fight begins.
    /// </summary>
    private bool _spawnAnimationDone;
    /// <summary>
    /// King position taken at Start; the king is put back there near the end of the hard bullet
    /// hell.
    /// </summary>
    private Vector3 _kingPositionAtStart;
    /// <summary>
    /// Rebound objects spawned in the current rebound phase, gathered so each can play its vanish
    /// effect at the end.
    /// </summary>
    private List<GameObject> _rebounds;
    /// <summary>
    /// Seal spawn points mapped to whether they are free; rebuilt at the start of each seals phase.
    /// </summary>
    private Dictionary<Transform, bool> _sealsPositions;
    /// <summary>
    /// How many times each of the six normal attacks has been chosen; NextState only picks among
    /// those with the lowest count, which keeps the attacks evenly mixed.
    /// </summary>
    private readonly Dictionary<State, int> _stateCounter = new Dictionary<State, int>();

    #endregion

    #region Unity Functions

    /// <summary>
    /// Seeds the counters at zero for the six attacks NextState chooses from.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        _stateCounter.Add(State.Genkidama, 0);
        _stateCounter.Add(State.GuidedShot, 0);
        _stateCounter.Add(State.MultiShot, 0);
        _stateCounter.Add(State.BulletHell, 0);
        _stateCounter.Add(State.Seals, 0);
        _stateCounter.Add(State.Rebound, 0);
        _rebounds = new List<GameObject>(reboundConfig.reboundPositions.Length);
    }

    /// <summary>
    /// Hooks zero-damage hits to the same damage flag, enables the boss camera bounds, stores the
    /// king's position and sets health before the intro starts.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        health.OnHitZeroDamage += OnHitZeroDamage;
        boosCameraBoundaries.gameObject.SetActive(true);
        _kingPositionAtStart = KingVariables._theKing.transform.position;
        
        // A difficulty not listed here keeps the health values already on the component.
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

        StartCoroutine(Spawn());
    }

    protected override void Update()
    {
        base.Update();

        // Keeps the arm IK target on the king so the arm follows him.
        armIK.transform.position = KingVariables._theKing.transform.position;
    }

    /// <summary>
    /// Runs after Update and the frame's coroutine steps, so the Genkidama loop sees a hit on the
    /// frame it lands and no later.
    /// </summary>
    private void LateUpdate()
    {
        _damaged = false;
    }

    #endregion

    #region States Coroutines

    /// <summary>
    /// Intro: the king is frozen while the spawn effect loops for five seconds plus timeInLoop,
    /// then the dialogue runs.
    /// </summary>
    private IEnumerator Spawn()
    {
        FreezeKingScript.FreezeKingStatic();
        characterAnimator.SetInteger(AnimatorStatus, -1);

        spawnConfig.startSpawnFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(5f + spawnConfig.timeInLoop);
        
        spawnConfig.startSpawnFeedbacks?.StopFeedbacks();
        // The saved flag picks the dialogue: the first fight plays BeforeCombat and saves the flag
        // at once, later fights play AlreadyDone.
        if (!ESAsync.Load("QueenGeneralDialogueDone", false))
        {
           _flowchart.ExecuteBlock("BeforeCombat");
           ESAsync.Save("QueenGeneralDialogueDone", true);
           ESAsync.SaveGame(false); 
        }
        else
        {
            _flowchart.ExecuteBlock("AlreadyDone");
        }
        
        // Blocks until isSpawnAnimationDone is called; without that call the fight never starts.
        yield return new WaitUntil(() => _spawnAnimationDone);
        
        spawnConfig.endSpawnFeedbacks?.PlayFeedbacks();
        characterAnimator.SetInteger(AnimatorStatus, 0);
        yield return new WaitForSeconds(1.2f + spawnConfig.timeAfter);
        
        
        // Spawn is what launches StatesLoop, once the king can move again.
        FreezeKingScript.UnFreezeKingStatic();
        StartCoroutine(StatesLoop());
    }

    /// <summary>
    /// Picks and runs one attack at a time, waiting for each coroutine to finish, until health is
    /// no longer alive or the component is disabled.
    /// </summary>
    private IEnumerator StatesLoop()
    {
        // Health is only checked between attacks, so the current attack always plays out even
        // after the killing hit.
        while (health.IsAlive && isActiveAndEnabled)
        {
            _lastState = _currentState;
            _currentState = NextState();
            switch (_currentState)
            {
                case State.Spawn:
                    yield return Spawn();
                    break;
                
                case State.Genkidama:
                    yield return GenkidamaState();
                    break;
                
                case State.GuidedShot:
                    yield return GuidedShotState();
                    break;
                
                case State.MultiShot:
                    yield return MultiShotState();
                    break;
                
                case State.BulletHell:
                    yield return BulletHellState();
                    break;
                
                case State.Seals:
                    yield return SealsState();
                    break;
                
                case State.Rebound:
                    yield return ReboundState();
                    break;
                
                case State.HardBulletHell:
                    yield return HardBulletHellState();
                    break;

                case State.Death:
                    yield return DeathState();
                    break;
            }
        }

        // Final sequence, skipped when the component was disabled: the hard bullet hell, the
        // AfterCombat dialogue, then DeathState once Death has been called.
        if (isActiveAndEnabled)
        {
            _lastState = _currentState;
            _currentState = State.HardBulletHell;
            yield return HardBulletHellState(); 
            
            _flowchart.ExecuteBlock("AfterCombat");
            yield return new WaitUntil(() => _death);
            _lastState = _currentState;
            _currentState = State.Death;
            yield return DeathState();
        }
    }

    /// <summary>
    /// Returns the forced state if one is set; otherwise a random attack among the least chosen,
    /// leaving out the one just run, and adds one to its count.
    /// </summary>
    private State NextState()
    {
        // A forced pick leaves the counters as they are.
        if (Enum.TryParse(forceState, out State result))
        {
            return result;
        }

        // E.g. counts Genkidama 1, GuidedShot 1, MultiShot 0, BulletHell 0, Seals 1, Rebound 1
        // with MultiShot current: the minimum is 0 and the only candidate is BulletHell. At the
        // first pick _currentState is Spawn, which is not a key, so all six are candidates.
        int minState = _stateCounter.Min(p => p.Value);
        State[] possibleStates = _stateCounter
            .Where(pair => pair.Key != _currentState && pair.Value == minState)
            .Select(pair => pair.Key)
            .ToArray();
                
        // Random.Range with integer arguments excludes the upper bound, so each index into the
        // array can come out.
        var selectedState = possibleStates[UnityEngine.Random.Range(0, possibleStates.Length)];
        _stateCounter[selectedState]++;
        return selectedState;
    }
            
        #region Genkidama State

        /// <summary>
        /// Charges a large attack for loadDuration seconds. A hit makes the boss teleport to the
        /// other side, hitsForCancel hits cancel the charge, and otherwise it ends by spawning a
        /// damage collider.
        /// </summary>
        private IEnumerator GenkidamaState()
        {
            // The coin flip picks where she starts; each branch places her in the opposite area
            // and sets _inLeftSide to match where she now is.
            _inLeftSide = Random.value >= 0.5f;
            if (_inLeftSide)
            {
                MoveInBounds(genkidamaConfig.rightSideLeftBottom.position, genkidamaConfig.rightSideRightTop.position);
                FaceLeft();
                _inLeftSide = false;
            }
            else
            {
                MoveInBounds(genkidamaConfig.leftSideLeftBottom.position, genkidamaConfig.leftSideRightTop.position);
                FaceRight();
                _inLeftSide = true;
            }

            // Fades the aura layer to half weight over one second.
            SetAura(0.5f, 1f);
            characterAnimator.SetInteger(AnimatorStatus, 7);
            teleportInFeedbacks?.PlayFeedbacks();
        
            genkidamaConfig.startFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(1f);

            bool cancelled = false;
            float startTime = Time.time;
            // The charge window is fixed here; the dodge waits below use up part of it rather than
            // extending it.
            float endTime = Time.time + genkidamaConfig.loadDuration;
            float nextLimitChargeStatus = 0;
            int hits = 0;
            while (Time.time <= endTime && !cancelled)
            {
                // InverseLerp maps the time into 0 to 1; e.g. with loadDuration 4, two seconds
                // into the charge gives 0.5.
                float chargeStatus = Mathf.InverseLerp(startTime, endTime, Time.time);
                characterAnimator.SetFloat(AnimatorGenkiChargeStatus, chargeStatus);
                // Grow effects play when progress reaches 0, 0.25, 0.5 and 0.75, at most one mark
                // per frame.
                if (chargeStatus >= nextLimitChargeStatus)
                {
                    // If the grow feedback carries an audio feedback labelled GenkidamaGrow, its
                    // volume goes up by 0.15 per step; it is raised on the component itself and
                    // not lowered here, so it keeps rising over later charges.
                    if (genkidamaConfig.growFeedbacks && genkidamaConfig.growFeedbacks.TryGetComponent(out SingleAudioFeedback singleAudioFeedback) && singleAudioFeedback.Label.Equals("GenkidamaGrow"))
                    {
                        singleAudioFeedback.Volume += 0.15f;
                    }
                
                    genkidamaConfig.growFeedbacks?.PlayFeedbacks();
                    nextLimitChargeStatus += 0.25f;
                }

                // Each frame with a hit counts once; e.g. with hitsForCancel 3, the first two hits
                // make her teleport and the third cancels. A value of 1 or less cancels on the
                // first hit.
                if (_damaged && ++hits >= genkidamaConfig.hitsForCancel)
                {
                    cancelled = true;
                }
                else if (_damaged)
                {
                    // Dodge: fade the aura out, play the fake-out trigger, leave the stump at her
                    // old spot, and reappear on the other side after a further quarter second.
                    SetAura(0f, 0.2f);
                    characterAnimator.SetTrigger(AnimatorGenkiFake);
                    yield return new WaitForSeconds(0.25f);

                    MoveStump(transform.position);
                    if (_inLeftSide)
                    {
                        MoveInBounds(genkidamaConfig.rightSideLeftBottom.position, genkidamaConfig.rightSideRightTop.position);
                        FaceLeft();
                        _inLeftSide = false;
                    }
                    else
                    {
                        MoveInBounds(genkidamaConfig.leftSideLeftBottom.position, genkidamaConfig.leftSideRightTop.position);
                        FaceRight();
                        _inLeftSide = true;
                    }

                    teleportOutFeedbacks?.PlayFeedbacks();
                    SetAura(0.5f, 0.2f);
                    yield return new WaitForSeconds(0.25f);
                    teleportInFeedbacks?.PlayFeedbacks();
                }
                
                yield return null;
            }
            
            genkidamaConfig.startFeedbacks?.StopFeedbacks();
            // Cancelled: the aura and charge reset, status 8 plays, and the stump is left where
            // she stood.
            if (cancelled)
            {
                SetAura(0f, 0.2f);
                characterAnimator.SetFloat(AnimatorGenkiChargeStatus, 0);
                characterAnimator.SetInteger(AnimatorStatus, 8);
            
                genkidamaConfig.cancelledFeedbacks?.PlayFeedbacks();
                teleportOutFeedbacks?.PlayFeedbacks();
                yield return new WaitForSeconds(0.25f);

                MoveStump(transform.position);
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                // Completed: the charge is held full, and after 2.4 seconds the damage collider is
                // spawned at genkiDmgPosition.
                SetAura(0f, 1f);
                characterAnimator.SetFloat(AnimatorGenkiChargeStatus, 1);
                characterAnimator.SetInteger(AnimatorStatus, 0);
            
                genkidamaConfig.loadedFeedbacks?.PlayFeedbacks();
                yield return new WaitForSeconds(2.4f);
                
                characterAnimator.SetFloat(AnimatorGenkiChargeStatus, 0);
                Instantiate(genkidamaConfig.genkiDamageCollider, genkidamaConfig.genkiDmgPosition.position, Quaternion.identity);
            }

            yield return new WaitForSeconds(genkidamaConfig.timeAfter);
        }

        #endregion

        #region Guided Shot State

        /// <summary>
        /// Fires projectilesAmount plus one aimed projectiles, teleporting between sides after each
        /// loop shot. E.g. projectilesAmount 3 gives four projectiles and three teleports, each
        /// loop step taking timeBeforeTeleport + 0.333 + teleportWarningTime seconds.
        /// </summary>
        private IEnumerator GuidedShotState()
        {
            SetAura(0f, 0f);
            _inLeftSide = Random.value >= 0.5f;
            if (_inLeftSide)
            {
                MoveInBounds(guidedShotConfig.rightSideLeftBottom.position, guidedShotConfig.rightSideRightTop.position);
                FaceLeft();
                _inLeftSide = false;
            }
            else
            {
                MoveInBounds(guidedShotConfig.leftSideLeftBottom.position, guidedShotConfig.leftSideRightTop.position);
                FaceRight();
                _inLeftSide = true;
            }

            characterAnimator.SetInteger(AnimatorStatus, 1);
            teleportInFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.917f);

            for (int i = 0; i < guidedShotConfig.projectilesAmount; i++)
            {
                // Started, not awaited: the projectile is held and released by its own coroutine
                // while this loop carries on with the teleport.
                StartCoroutine(GuidedShotProjectile());
            
                yield return new WaitForSeconds(guidedShotConfig.timeBeforeTeleport);
                characterAnimator.SetTrigger(AnimatorGuidedShot);
                guidedShotConfig.teleportFeedbacks?.PlayFeedbacks();
                yield return new WaitForSeconds(0.333f); // remaining time of animation
                teleportOutFeedbacks?.PlayFeedbacks();
                if (_inLeftSide)
                {
                    MoveInBounds(guidedShotConfig.rightSideLeftBottom.position, guidedShotConfig.rightSideRightTop.position);
                    FaceLeft();
                    _inLeftSide = false;
                }
                else
                {
                    MoveInBounds(guidedShotConfig.leftSideLeftBottom.position, guidedShotConfig.leftSideRightTop.position);
                    FaceRight();
                    _inLeftSide = true;
                }

                // The warning plays after the move, giving the player teleportWarningTime to see
                // the new spot before she reappears.
                teleportWarningFeedbacks?.PlayFeedbacks();
                yield return new WaitForSeconds(guidedShotConfig.teleportWarningTime);
                characterAnimator.SetTrigger(AnimatorGuidedShot);
                teleportInFeedbacks?.PlayFeedbacks();
            }
        
            // Last shot, fired from the final position with no teleport after it.
            StartCoroutine(GuidedShotProjectile());
        
            guidedShotConfig.teleportFeedbacks?.PlayFeedbacks();
            characterAnimator.SetInteger(AnimatorStatus, 0);
            teleportOutFeedbacks?.PlayFeedbacks();
            
            yield return new WaitForSeconds(1.25f + guidedShotConfig.timeAfter);
        }

        /// <summary>
        /// Spawns a projectile with its prefab speed held back as zero, waits, then aims it at the
        /// king and gives the stored speed back.
        /// </summary>
        private IEnumerator GuidedShotProjectile()
        {
            BouncingMissileController projectile = 
                Instantiate(guidedShotConfig.projectilePrefab, guidedShotConfig.projectileSpawn.position, Quaternion.identity);
            float speed = projectile.Speed;
            projectile.Speed = 0f;
            guidedShotConfig.spawnProjectileFeedbacks?.PlayFeedbacks();
        
            // The wait is timeBeforeTeleport plus timeToThrowProjectile, so the release comes
            // after the teleport trigger of the same loop step.
            yield return new WaitForSeconds(guidedShotConfig.timeBeforeTeleport + guidedShotConfig.timeToThrowProjectile); //time animation before projectile ends
            // Unity's boolean test on an object is false once it is destroyed, so a projectile
            // destroyed while waiting is never released.
            if (!projectile) yield break;
        
            projectile.Target = KingVariables._theKing.transform;
            projectile.MoveDirection = KingVariables._theKing.transform.position - projectile.transform.position;
            projectile.Speed = speed;
            guidedShotConfig.shootProjectileFeedbacks?.PlayFeedbacks();
        }

        #endregion

        #region Multi Shot State

        /// <summary>
        /// Fires projectilesAmount aimed projectiles from one random spot on a side, each after a
        /// 0.417 second wind-up.
        /// </summary>
        private IEnumerator MultiShotState()
        {
            SetAura(0f, 0f);
            _inLeftSide = Random.value >= 0.5f;
            if (_inLeftSide)
            {
                MoveInBounds(multiShotConfig.rightSideLeftBottom.position, multiShotConfig.rightSideRightTop.position);
                FaceLeft();
                _inLeftSide = false;
            }
            else
            {
                MoveInBounds(multiShotConfig.leftSideLeftBottom.position, multiShotConfig.leftSideRightTop.position);
                FaceRight();
                _inLeftSide = true;
            }

            characterAnimator.SetInteger(AnimatorStatus, 2);
            teleportInFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.367f);

            for (int i = 0; i < multiShotConfig.projectilesAmount; i++)
            {
                BouncingMissileController projectile = 
                    Instantiate(multiShotConfig.projectilePrefab, multiShotConfig.projectileSpawn.position, Quaternion.identity);
                float speed = projectile.Speed;
                projectile.Speed = 0f;
                multiShotConfig.spawnProjectile?.PlayFeedbacks();
                characterAnimator.SetTrigger(AnimatorMultiShot);
            
                yield return new WaitForSeconds(0.417f); //time animation before projectile

                // If the projectile was destroyed during the wind-up, the pause between
                // projectiles is skipped and the next one comes on the following frame.
                if (projectile)
                {
                    projectile.Target = KingVariables._theKing.transform;
                    projectile.MoveDirection = KingVariables._theKing.transform.position - projectile.transform.position;
                    multiShotConfig.shootProjectileFeedbacks?.PlayFeedbacks();
                    projectile.Speed = speed;

                    yield return new WaitForSeconds(0.2f + multiShotConfig.timeBetweenProjectiles);
                }

                characterAnimator.SetTrigger(AnimatorMultiShot);
                yield return null;
            }

            teleportOutFeedbacks?.PlayFeedbacks();
            characterAnimator.SetInteger(AnimatorStatus, 0);
            yield return new WaitForSeconds(1.834f + multiShotConfig.timeAfter);
        }

        #endregion

        #region Bullet Hell State

        /// <summary>
        /// Stands at a fixed marker and fires burstsAmount rings of shotsPerBurst projectiles, one
        /// shot at a time.
        /// </summary>
        private IEnumerator BulletHellState()
        {
            var newPosition = bulletHellConfig.bossPosition.position;
            // Keeps the boss's own z so only x and y come from the marker.
            newPosition.z = transform.position.z;
            transform.position = newPosition;
            SetAura(0f, 0f);

            characterAnimator.SetInteger(AnimatorStatus, 5);
            teleportInFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(1f);
        
            bulletHellConfig.startBulletHellFeedbacks?.PlayFeedbacks();
            SetAura(1f, 1f);
            characterAnimator.SetInteger(AnimatorStatus, 6);
            yield return new WaitForSeconds(0.833f);

            yield return new WaitForSeconds(0.917f); //time animation before projectile
            
            // Shots in a ring are evenly spaced; e.g. 8 shots per burst give 45 degrees.
            float angleStep = 360f / bulletHellConfig.shotsPerBurst;
            bulletHellConfig.startFireModeFeedbacks?.PlayFeedbacks();
            for (int i = 0; i < bulletHellConfig.burstsAmount; i++)
            {
                // Each ring starts angleAfterBurst degrees further round than the last; e.g. with
                // 15 and 8 shots, ring 1 fires at 15, 60, 105 degrees and so on.
                float shotAngle = i * bulletHellConfig.angleAfterBurst;
                for (int j = 0; j < bulletHellConfig.shotsPerBurst; j++)
                {
                    // Rotating the right vector about z turns angle 0 into +x with angles going
                    // counterclockwise; the shot spawns two units out along that direction.
                    Vector3 shotPosDir = Quaternion.AngleAxis(shotAngle, Vector3.forward) * Vector2.right;
                    BouncingMissileController projectile = 
                        Instantiate(bulletHellConfig.projectilePrefab, transform.position + (shotPosDir * 2f), Quaternion.identity);
                    // Only the direction is set; the projectile keeps its prefab speed and has no
                    // target.
                    projectile.MoveDirection = shotPosDir;
                    bulletHellConfig.spawnProjectile?.PlayFeedbacks();
                    shotAngle += angleStep;

                    yield return new WaitForSeconds(bulletHellConfig.timeBetweenShots);
                }

                yield return new WaitForSeconds(bulletHellConfig.timeBetweenBursts);
            }
        
            bulletHellConfig.startBulletHellFeedbacks?.StopFeedbacks();
            bulletHellConfig.startFireModeFeedbacks?.StopFeedbacks();
            bulletHellConfig.endBulletHellFeedbacks?.PlayFeedbacks();
        
            SetAura(0f, 0.3f);
            characterAnimator.SetInteger(AnimatorStatus, 0);
            teleportOutFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.667f + bulletHellConfig.timeAfter);
        }

        #endregion

        #region Seals State

        /// <summary>
        /// Stays at one side marker and throws sealsAmount shurikens from free spawn points,
        /// changing the seal pose before each throw.
        /// </summary>
        private IEnumerator SealsState()
        {
            SetAura(0f, 0f);
            _inLeftSide = Random.value >= 0.5f;
            if (_inLeftSide)
            {
                // Both corners are the same marker, so the boss lands exactly on it.
                MoveInBounds(sealsConfig.rightBossPosition.position, sealsConfig.rightBossPosition.position);
                FaceLeft();
                _inLeftSide = false;
            }
            else
            {
                MoveInBounds(sealsConfig.leftBossPosition.position, sealsConfig.leftBossPosition.position);
                FaceRight();
                _inLeftSide = true;
            }

            characterAnimator.SetInteger(AnimatorStatus, 9);
            teleportInFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.667f);

            // All points start free; the array must not repeat a transform, since ToDictionary
            // throws on duplicate keys.
            _sealsPositions = sealsConfig.shurikensPositions.ToDictionary(t => t, t => true);
            var seals = new[] {1, 2, 3, 4};
            int lastSeal = 0;
            for (int i = 0; i < sealsConfig.sealsAmount; i++)
            {
                // Blocks while every point is in use; a point stays busy for
                // projectileLoadDuration plus 0.2 seconds after it is taken.
                yield return new WaitUntil(() => _sealsPositions.Any(p => p.Value));
                
                // Shuffles the four poses and takes the first that differs from the last one, so
                // the pose always changes; the first pick compares with 0 and can be any of the
                // four.
                lastSeal = seals
                    .OrderBy(s => Random.value)
                    .FirstOrDefault(s => s != lastSeal);
                characterAnimator.SetInteger(AnimatorSeal, lastSeal);
                sealsConfig.changeSealFeedbacks?.PlayFeedbacks();

                // SealProjectile runs to its first yield right away and claims its point, so the
                // next WaitUntil already sees that point as taken.
                StartCoroutine(SealProjectile());

                yield return new WaitForSeconds(sealsConfig.timeBetweenSeals);
            }
            
            characterAnimator.SetInteger(AnimatorStatus, 0);
            characterAnimator.SetInteger(AnimatorSeal, 0);
            teleportOutFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.917f + sealsConfig.timeAfter);
        }

        /// <summary>
        /// Claims a spawn point, holds a zero-speed projectile there for projectileLoadDuration,
        /// aims it at the king, and frees the point 0.2 seconds after the throw.
        /// </summary>
        private IEnumerator SealProjectile()
        {
            // The spot is chosen from the free positions. With no free position, this ends at once
            // without firing.
            Transform pos = _sealsPositions
                .Where(p => p.Value)
                .OrderBy(p => Random.value)
                .Select(p => p.Key)
                .FirstOrDefault();

            if (pos == null) yield break;
            
            // Marks the point busy before any yield, so no other seal can pick it.
            _sealsPositions[pos] = false;
            
            var projectile = Instantiate(sealsConfig.projectilePrefab, pos.position, Quaternion.identity);
            float speed = projectile.Speed;
            projectile.Speed = 0f;
            
            yield return new WaitForSeconds(sealsConfig.projectileLoadDuration);

            if (projectile)
            {
                projectile.Target = KingVariables._theKing.transform;
                projectile.MoveDirection = KingVariables._theKing.transform.position - projectile.transform.position;
                projectile.Speed = speed;
                sealsConfig.throwShurikenFeedbacks?.PlayFeedbacks();
            }

            yield return new WaitForSeconds(0.2f);
            // The point is freed even when the projectile was destroyed before its release.
            _sealsPositions[pos] = true;
        }
    
        #endregion

        #region Rebound State

        /// <summary>
        /// Places a rebound object at every reboundPositions point, raises the damage floor and
        /// walls, fires aimed projectiles, then lowers the hazards and plays each rebound's vanish
        /// effect.
        /// </summary>
        private IEnumerator ReboundState()
        {
            var newPosition = reboundConfig.bossPosition.position;
            newPosition.z = transform.position.z;
            transform.position = newPosition;
            SetAura(0f, 0f);

            characterAnimator.SetInteger(AnimatorStatus, 3);
            teleportInFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(1f);
            
            characterAnimator.SetInteger(AnimatorStatus, 4);
            // A fresh list each phase, filled with this phase's rebound objects.
            _rebounds = new List<GameObject>(reboundConfig.reboundPositions.Length);
            foreach (Transform pos in reboundConfig.reboundPositions)
            {
                _rebounds.Add(Instantiate(reboundConfig.reboundPrefab, pos.position, Quaternion.identity));
            }
            reboundConfig.startReboundFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(0.833f);
            
            damageFloor.gameObject.SetActive(true);
            damageWallR.gameObject.SetActive(true);
            damageWallL.gameObject.SetActive(true);
            // The three hazards move over 0.5 seconds with linear ease; the 0.667 second wait lets
            // them arrive before the first shot.
            damageFloor.DOMoveY(reboundConfig.damageFloorEnabledPos.position.y, 0.5f).SetEase(Ease.Linear);
            damageWallR.DOMoveX(reboundConfig.damageWallREnabledPos.position.x, 0.5f).SetEase(Ease.Linear);
            damageWallL.DOMoveX(reboundConfig.damageWallLEnabledPos.position.x, 0.5f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.667f);

            for (int i = 0; i < reboundConfig.projectilesAmount; i++)
            {
                characterAnimator.SetTrigger(AnimatorReboundShot);
                var projectile = Instantiate(reboundConfig.projectilePrefab, reboundConfig.projectileSpawn.position, Quaternion.identity);
                float speed = projectile.Speed;
                projectile.Speed = 0f;
                reboundConfig.spawnProjectileFeedbacks?.PlayFeedbacks();

                yield return new WaitForSeconds(0.333f); //time animation before projectile

                if (projectile)
                {
                    projectile.Target = KingVariables._theKing.transform;
                    projectile.MoveDirection = KingVariables._theKing.transform.position - projectile.transform.position;
                    projectile.Speed = speed;
                    reboundConfig.shootProjectileFeedbacks?.PlayFeedbacks();
                }
                
                yield return new WaitForSeconds(0.417f + reboundConfig.timeBetweenProjectiles);
            }
            
            // Lowering also takes 0.5 seconds, matching the wait before the hazards are hidden.
            damageFloor.DOMoveY(reboundConfig.damageFloorDisabledPos.position.y, 0.5f).SetEase(Ease.Linear);
            damageWallR.DOMoveX(reboundConfig.damageWallRDisabledPos.position.x, 0.5f).SetEase(Ease.Linear);
            damageWallL.DOMoveX(reboundConfig.damageWallLDisabledPos.position.x, 0.5f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.5f);
            
            damageFloor.gameObject.SetActive(false);
            damageWallR.gameObject.SetActive(false);
            damageWallL.gameObject.SetActive(false);
            foreach (GameObject rebound in _rebounds)
            {
                // Each rebound prefab needs a child named FB Vanish carrying MMFeedbacks; the
                // objects themselves are not destroyed here.
                rebound.transform.Find("FB Vanish").GetComponent<MMFeedbacks>()?.PlayFeedbacks();
            }
            _rebounds.Clear();

            teleportOutFeedbacks?.PlayFeedbacks();
            characterAnimator.SetInteger(AnimatorStatus, 0);
            yield return new WaitForSeconds(0.35f + reboundConfig.timeAfter);
        }
        
        #endregion

        #region Hard Bullet Hell State

        /// <summary>
        /// Final phase after health runs out: bursts of projectile rings and lasers run side by
        /// side while the aura grows in steps, then the king is frozen, moved back to where he
        /// stood at Start and turned right.
        /// </summary>
        private IEnumerator HardBulletHellState()
        {
            var newPosition = hardBulletHellConfig.bossPosition.position;
            newPosition.z = transform.position.z;
            transform.position = newPosition;
            SetAura(0f, 0f);

            characterAnimator.SetInteger(AnimatorStatus, 12);
            teleportInFeedbacks?.PlayFeedbacks();
            hardBulletHellConfig.startBulletHellFeedbacks?.PlayFeedbacks();
            
            yield return new WaitForSeconds(1f);
            SetAura(1f, 1f);
            characterAnimator.SetInteger(AnimatorStatus, 13);
            yield return new WaitForSeconds(0.833f);
            yield return new WaitForSeconds(0.917f);
            // Aura steps run alongside the bursts on their own timer.
            StartCoroutine(HardBHAura());   
            
            hardBulletHellConfig.startFireModeFeedbacks?.PlayFeedbacks();
            for (int i = 0; i < hardBulletHellConfig.burstsAmount; i++)
            {
                float burstAngle = i * hardBulletHellConfig.angleAfterBurst;
                // Both helpers spread their output over burstDuration, and the loop waits
                // burstDuration + timeBetweenBursts, so bursts do not overlap.
                StartCoroutine(HardBHShots(burstAngle));
                StartCoroutine(HardBHLasers(burstAngle));
                
                yield return new WaitForSeconds(hardBulletHellConfig.burstDuration + hardBulletHellConfig.timeBetweenBursts);
            }
            
            hardBulletHellConfig.startBulletHellFeedbacks?.StopFeedbacks();
            hardBulletHellConfig.startFireModeFeedbacks?.StopFeedbacks();
            hardBulletHellConfig.endBulletHellFeedbacks?.PlayFeedbacks();
            
            // Final aura step, after the three set by HardBHAura.
            characterAnimator.SetInteger(AnimatorExtraAuraStatus, 4);
            yield return new WaitForSeconds(1f);

            hardBulletHellConfig.preDeathFeedbacks?.PlayFeedbacks();
            
            characterAnimator.SetInteger(AnimatorStatus, 14);
            // The king stays frozen through the ending; DeathState unfreezes him.
            FreezeKingScript.FreezeKingStatic();
            
            yield return new WaitForSeconds(5.5f);
            KingVariables._theKing.transform.position = _kingPositionAtStart;
            KingVariables._Character.Face(MoreMountains.CorgiEngine.Character.FacingDirections.Right);
            
            yield return new WaitForSeconds(1.833f + hardBulletHellConfig.timeAfter);
        }

        /// <summary>
        /// Spreads shotsPerBurst projectiles evenly over burstDuration and round a full circle from
        /// burstAngle; e.g. burstDuration 2 and 20 shots give one shot every 0.1 seconds, 18
        /// degrees apart.
        /// </summary>
        private IEnumerator HardBHShots(float burstAngle)
        {
            
            // One WaitForSeconds is made once and reused for every shot.
            var waitBetweenShots = new WaitForSeconds(hardBulletHellConfig.burstDuration / hardBulletHellConfig.shotsPerBurst);
            float angleStep = 360f / hardBulletHellConfig.shotsPerBurst;
            for (int j = 0; j < hardBulletHellConfig.shotsPerBurst; j++)
            {
                Vector3 shotPosDir = Quaternion.AngleAxis(burstAngle, Vector3.forward) * Vector2.right;
                var projectile = 
                    Instantiate(hardBulletHellConfig.projectilePrefab, transform.position + (shotPosDir * 2f), Quaternion.identity);
                projectile.MoveDirection = shotPosDir;
                burstAngle += angleStep;
                hardBulletHellConfig.spawnProjectileFeedbacks?.PlayFeedbacks();
                yield return waitBetweenShots;
            }
        }
        
        /// <summary>
        /// Same spread for lasersPerBurst lasers, each rotated to its angle at the boss position
        /// and destroyed after two seconds; e.g. 4 lasers over 2 seconds means one every 0.5
        /// seconds, 90 degrees apart.
        /// </summary>
        private IEnumerator HardBHLasers(float burstAngle)
        {
            var waitBetweenShots = new WaitForSeconds(hardBulletHellConfig.burstDuration / hardBulletHellConfig.lasersPerBurst);
            float angleStep = 360f / hardBulletHellConfig.lasersPerBurst;
            for (int j = 0; j < hardBulletHellConfig.lasersPerBurst; j++)
            {
                Quaternion shotPosRot = Quaternion.AngleAxis(burstAngle, Vector3.forward);
                var laser = Instantiate(hardBulletHellConfig.laserPrefab, transform.position, shotPosRot);
                Destroy(laser, 2f);
                burstAngle += angleStep;
                hardBulletHellConfig.spawnLaserFeedbacks?.PlayFeedbacks();
                yield return waitBetweenShots;
            }
        }

        /// <summary>
        /// Splits the total burst time into quarters and raises ExtraAuraStatus to 1, 2 and 3 at
        /// the first three quarter marks; e.g. 4 bursts of 2 + 1 seconds make 12 seconds, with
        /// steps at 3, 6 and 9.
        /// </summary>
        private IEnumerator HardBHAura()
        {
            var wait = new WaitForSeconds(hardBulletHellConfig.burstsAmount *
                                          (hardBulletHellConfig.burstDuration + hardBulletHellConfig.timeBetweenBursts) / 4);
            for (int i = 1; i <= 3; i++)
            {
                yield return wait;
                characterAnimator.SetInteger(AnimatorExtraAuraStatus, i);
                // Same volume step as the Genkidama grow, here on an audio feedback labelled
                // GrowAuraSound.
                if (hardBulletHellConfig.auraGrowFeedbacks &&
                    hardBulletHellConfig.auraGrowFeedbacks.TryGetComponent(out SingleAudioFeedback singleAudioFeedback) &&
                    singleAudioFeedback.Label.Equals("GrowAuraSound"))
                {
                    singleAudioFeedback.Volume += 0.15f;
                }
                hardBulletHellConfig.auraGrowFeedbacks?.PlayFeedbacks();
            }
        }
        #endregion

        #region Death State
        
        /// <summary>
        /// Saves the defeat, plays the death effects and animation, then after 7.5 seconds
        /// unfreezes the king and hands the camera back to the default bounds.
        /// </summary>
        private IEnumerator DeathState()
        {
            
            // Progress is saved before any wait, so the defeat is stored even if the coroutine
            // stops during the animation.
            ProgressController.Progress.saveBossDefeated(13);
            ESAsync.Save("LightGeneralBossDefeated", true);
            ESAsync.SaveGame(false);
            
            hardBulletHellConfig.preDeathFeedbacks?.StopFeedbacks();
            hardBulletHellConfig.deathFeedbacks?.PlayFeedbacks();
            characterAnimator.SetInteger(AnimatorStatus, 15);
            yield return new WaitForSeconds(7.5f);

            FreezeKingScript.UnFreezeKingStatic();
            boosCameraBoundaries.gameObject.SetActive(false);
            defaultCameraBoundaries.TransitionDuration = 1f;
            defaultCameraBoundaries.PublicEnteredTrigger();
        }
        
        #endregion
        
    #endregion

    #region Movement

    /// <summary>
    /// Picks a random point inside the rectangle spanned by the two corners, with separate random
    /// values for x and y, and keeps z; e.g. corners (0,0) and (10,4) with values 0.3 and 0.5 give
    /// (3,2). Equal corners give that exact point.
    /// </summary>
    private void MoveInBounds(Vector2 leftBottomCorner, Vector2 rightTopCorner)
    {
        var position = transform.position;
        position.x = Mathf.Lerp(leftBottomCorner.x, rightTopCorner.x, Random.value);
        position.y = Mathf.Lerp(leftBottomCorner.y, rightTopCorner.y, Random.value);
    
        transform.position = position;
    }

    /// <summary>
    /// Moves the stump to the boss's current x and y, resets its rotation and gives it a spin
    /// impulse.
    /// </summary>
    private void MoveStump(Vector2 position)
    {
        var stumpPos = stump.position;
        stumpPos.x = transform.position.x;
        stumpPos.y = transform.position.y;
    
        stump.position = stumpPos;
    
        stump.rotation = 0;
        float force;
        // With integer arguments Random.Range excludes the upper bound, so the torque is 1 one way
        // or -2 the other.
        if (Random.value >= 0.5f) force = Random.Range(1, 2);
        else force = Random.Range(-2, -1);
        stump.AddTorque(force, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Flips the sign of the body's x scale only when it is negative, keeping its size; e.g. -1.5
    /// becomes 1.5.
    /// </summary>
    private void FaceRight()
    {
        var localScale = enemyBody.transform.localScale;
        if (localScale.x < 0)
        {
            localScale.x *= -1;
            enemyBody.transform.localScale = localScale;
        }
    }

    /// <summary>
    /// Mirror of FaceRight: a positive x scale is made negative, and a negative one is left as is.
    /// </summary>
    private void FaceLeft()
    {
        var localScale = enemyBody.transform.localScale;
        if (localScale.x > 0)
        {
            localScale.x *= -1;
            enemyBody.transform.localScale = localScale;
        }
    }

    /// <summary>
    /// Tweens animator layer 3 from its weight at call time to the target over duration with an
    /// ease-out; e.g. SetAura(0.5f, 1f) starting from 0 reaches 0.5 after one second.
    /// </summary>
    private void SetAura(float weight, float duration)
    {
        DOVirtual.Float(characterAnimator.GetLayerWeight(3), weight, duration, value =>
                characterAnimator.SetLayerWeight(3, value))
            .SetEase(Ease.OutSine);
    }
    #endregion

    /// <summary>
    /// Ends the wait in Spawn; the fight does not start until this is called.
    /// </summary>
    public void isSpawnAnimationDone()
    {
        _spawnAnimationDone = true;
    }
    
    /// <summary>
    /// Ends the wait after the AfterCombat dialogue, which lets DeathState run.
    /// </summary>
    public void Death()
    {
        _death = true;
    }
    
    #region Damage Callbacks

    /// <summary>
    /// Keeps the base hit handling and also flags the hit for this frame.
    /// </summary>
    protected override void OnEnemyHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration,
        float invincibilityDuration)
    {
        base.OnEnemyHitDamage(receiver, instigator, damage, flickerDuration, invincibilityDuration);
        _damaged = true;
    }

    /// <summary>
    /// Hits that deal zero damage also count, so they too can trigger a Genkidama dodge or cancel.
    /// </summary>
    private void OnHitZeroDamage(Health receiver, GameObject instigator, int damage, float flickerDuration,
        float invincibilityDuration)
    {
        _damaged = true;
    }

    #endregion

    #region Debug
    
    /// <summary>
    /// Options for the forceState dropdown; the first entry --NONE-- does not parse as a State, so
    /// choosing it keeps the normal selection.
    /// </summary>
    private List<string> StatesValues()
    {
        List<String> statesValues = Enum.GetNames(typeof(State)).ToList();
        statesValues.Insert(0, "--NONE--");
        return statesValues;
    }
    #endregion

    #region Configs

    /// <summary>
    /// Intro timings: timeInLoop lengthens the looping intro beyond five seconds, and timeAfter
    /// adds to the pause before the first attack.
    /// </summary>
    [Serializable]
    public class SpawnConfig
    {
        [Header("Settings")]
        public float timeInLoop;
        public float timeAfter;

        [Header("Settings")]
        public MMFeedbacks startSpawnFeedbacks;
        public MMFeedbacks endSpawnFeedbacks;
        public MMFeedbacks noIntroFeedbacks;
    }

    /// <summary>
    /// Each pair of corner markers bounds the random spots on one side; timeAfter, here and in the
    /// other configs, adds to the fixed wait that ends the phase.
    /// </summary>
    [Serializable]
    public class GenkidamaConfig
    {
        [Header("Settings")]
        public float loadDuration;
        public int hitsForCancel;
        public int damage;
        public float timeAfter;

        [Header("References")]
        public Transform leftSideLeftBottom;
        public Transform leftSideRightTop;
        public Transform rightSideLeftBottom;
        public Transform rightSideRightTop;
        public GameObject genkiDamageCollider;
        public Transform genkiDmgPosition;

        [Header("Feedbacks")]
        public MMFeedbacks startFeedbacks;
        public MMFeedbacks growFeedbacks;
        public MMFeedbacks cancelledFeedbacks;
        public MMFeedbacks loadedFeedbacks;
    }

    /// <summary>
    /// projectilesAmount counts the loop shots; one more is fired at the end without a teleport.
    /// </summary>
    [Serializable]
    public class GuidedShotConfig
    {
        [Header("Settings")]
        public int projectilesAmount;
        public float teleportWarningTime;
        public float timeBeforeTeleport;
        public float timeToThrowProjectile;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;

        [Header("References")]
        public Transform projectileSpawn;
        public Transform leftSideLeftBottom;
        public Transform leftSideRightTop;
        public Transform rightSideLeftBottom;
        public Transform rightSideRightTop;

        [Header("Feedbacks")]
        public MMFeedbacks teleportFeedbacks;
        public MMFeedbacks spawnProjectileFeedbacks;
        public MMFeedbacks shootProjectileFeedbacks;
    }

    /// <summary>
    /// Each projectile waits 0.417 seconds before release, and timeBetweenProjectiles adds to a
    /// fixed 0.2 second gap after it.
    /// </summary>
    [Serializable]
    public class MultiShotConfig
    {
        [Header("Settings")]
        public int projectilesAmount;
        public float timeBetweenProjectiles;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;

        [Header("References")]
        public Transform projectileSpawn;
        public Transform leftSideLeftBottom;
        public Transform leftSideRightTop;
        public Transform rightSideLeftBottom;
        public Transform rightSideRightTop;

        [Header("Feedbacks")]
        public MMFeedbacks spawnProjectile;
        public MMFeedbacks shootProjectileFeedbacks;
    }

    /// <summary>
    /// angleAfterBurst rotates each ring's first shot, timeBetweenShots separates shots in a ring,
    /// and timeBetweenBursts separates rings.
    /// </summary>
    [Serializable]
    public class BulletHellConfig
    {
        [Header("Settings")]
        public int burstsAmount;
        public int shotsPerBurst;
        public float angleAfterBurst;
        public float timeBetweenBursts;
        public float timeBetweenShots;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;

        [Header("References")]
        public Transform bossPosition;

        [Header("Feedbacks")]
        public MMFeedbacks startBulletHellFeedbacks;
        public MMFeedbacks startFireModeFeedbacks;
        public MMFeedbacks spawnProjectile;
        public MMFeedbacks endBulletHellFeedbacks;
    }

    /// <summary>
    /// shurikensPositions must hold distinct transforms; the two boss markers are used as exact
    /// spots.
    /// </summary>
    [Serializable]
    public class SealsConfig
    {
        [Header("Settings")]
        public int sealsAmount;
        public float timeBetweenSeals;
        public float projectileLoadDuration;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;

        [Header("References")]
        public Transform leftBossPosition;
        public Transform rightBossPosition;
        public Transform[] shurikensPositions;

        [Header("Feedbacks")]
        public MMFeedbacks changeSealFeedbacks;
        public MMFeedbacks throwShurikenFeedbacks;
    }

    /// <summary>
    /// The enabled and disabled markers give the y the floor moves to and the x each wall moves to.
    /// </summary>
    [Serializable]
    public class ReboundConfig
    {
        [Header("Settings")]
        public int projectilesAmount;
        public float timeBetweenProjectiles;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;
        public GameObject reboundPrefab;

        [Header("References")]
        public Transform bossPosition;
        public Transform projectileSpawn;
        public Transform damageFloorEnabledPos;
        public Transform damageFloorDisabledPos;
        public Transform damageWallREnabledPos;
        public Transform damageWallRDisabledPos;
        public Transform damageWallLEnabledPos;
        public Transform damageWallLDisabledPos;
        public Transform[] reboundPositions;

        [Header("Feedbacks")]
        public MMFeedbacks startReboundFeedbacks;
        public MMFeedbacks spawnProjectileFeedbacks;
        public MMFeedbacks shootProjectileFeedbacks;
    }

    /// <summary>
    /// burstDuration sets how long each ring and laser sweep lasts, and is also part of the wait
    /// between bursts and of the aura step timing.
    /// </summary>
    [Serializable]
    public class HardBulletHellConfig
    {
        [Header("Settings")]
        public int burstsAmount;
        public int shotsPerBurst;
        public int lasersPerBurst;
        public float angleAfterBurst;
        public float burstDuration;
        public float timeBetweenBursts;
        public float timeAfter;

        [Header("Prefabs")]
        public BouncingMissileController projectilePrefab;
        public GameObject laserPrefab;

        [Header("References")]
        public Transform bossPosition;

        [Header("Feedbacks")]
        public MMFeedbacks startBulletHellFeedbacks;
        public MMFeedbacks startFireModeFeedbacks;
        public MMFeedbacks spawnProjectileFeedbacks;
        public MMFeedbacks spawnLaserFeedbacks;
        public MMFeedbacks auraGrowFeedbacks;
        public MMFeedbacks endBulletHellFeedbacks;
        public MMFeedbacks preDeathFeedbacks;
        public MMFeedbacks deathFeedbacks;
    }

    #endregion
}
