/*
 * Runs a multi-phase boss fight as one coroutine-driven state machine. StatesLoop asks NextState
 * for the next state and waits for that state's coroutine to finish before asking again. In the
 * Attack state, NextAttack picks one of the phase's enabled attacks, preferring the least-used and
 * never the one just performed. Each attack coroutine teleports the boss, warns, spawns hazards
 * and records them in _instantiatedObjects. Emptying a non-final phase refills health from the
 * next config and sets _switchNextPhase, which NextState turns into an interphase cutscene once
 * the current attack ends. Emptying the final phase stops the loop and runs Death, which saves
 * progress and leaves the death animation to deathAnime.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Scripts.Controller.AchievementControllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Difficulty = MoreMountains.CorgiEngine.Difficulty;
using Random = UnityEngine.Random;

/// <summary>
/// The boss never walks: every attack sets transform.position directly. Facing is set by flipping
/// the sign of enemyBody's x scale rather than by rotating it.
/// </summary>
public class QueenBossController : IController
{
    /// <summary>
    /// Enabled at the end of Death and disabled again by deathAnime; the main camera is switched
    /// off for the whole time it is active.
    /// </summary>
    [SerializeField]
    private GameObject animeStart;
    /// <summary>
    /// Cached in Start because Camera.main only finds enabled cameras. Death disables this camera,
    /// and deathAnime must still be able to re-enable it.
    /// </summary>
    private Camera cam;
    /// <summary>
    /// Each value is a separate bit, so a phase's enabledAttacks can combine several; for example 1
    /// | 4 = 5 enables SwordSlashes and LightSatellites. ResetAttacksCounter tests membership with
    /// a bitwise AND, so a new attack needs its own power of two and a case in Attacks.
    /// </summary>
    [Flags]
    public enum Attack
    {
        SwordSlashes = 1, // 0b00000001
        LightDead = 2, // 0b00000010
        LightSatellites = 4, // 0b00000100
        SwordPortals = 8, // 0b00001000
        Onrushes = 16, // 0b00010000
        MeleeAttacks = 32, // 0b00100000
    }

    /// <summary>
    /// Spawn, Attacks and Death record themselves in _currentState. StatesLoop stops once it reads
    /// Death, and LightRings and OnEnemyHitDamage also branch on it.
    /// </summary>
    public enum State
    {
        Spawn,
        Attack,
        Interphase1,
        Interphase2,
        Death
    }

    /// <summary>
    /// Ordered by fight progression: index 0 is used from the start, 1 after Interphase1 and 2
    /// after Interphase2. Interphase1 reads phases[1], Interphase2 reads phases[0] and Repulse
    /// reads phases[2]. Each entry supplies health per difficulty, the enabled attack mask and
    /// every attack's settings.
    /// </summary>
    [SerializeField]
    private QueenBossConfig[] phases;

    /// <summary>
    /// Played each time the boss teleports in before an attack, at the start of that attack's
    /// warningDuration wait.
    /// </summary>
    [SerializeField]
    private MMFeedbacks warningFeedbacks;
    /// <summary>
    /// Played in Death without the null-conditional used for the other feedbacks, so it has to be
    /// assigned.
    /// </summary>
    [SerializeField]
    private MMFeedbacks deathFeedbacks;

    /// <summary>
    /// Only the z coordinate is used: LateUpdate copies it onto the camera every frame.
    /// </summary>
    [Header("Interphases Settings")]
    [SerializeField]
    private Transform cameraTarget;
    /// <summary>
    /// Interphase1 moves the player to kingDownSpawn and then to kingUpSpawn; Interphase2 returns
    /// the player to kingDownSpawn after the fall.
    /// </summary>
    [SerializeField]
    private Transform kingUpSpawn;
    [SerializeField]
    private Transform kingDownSpawn;
    /// <summary>
    /// Height threshold: once the player's y is at or below it, Interphase2 stops collapsing
    /// platforms and starts the fall sequence.
    /// </summary>
    [SerializeField]
    private Transform kingUpMinYPosition;
    /// <summary>
    /// Receives one trigger per platform Transform below; Interphase2 maps each Transform to its
    /// trigger by reference comparison.
    /// </summary>
    [SerializeField]
    private Animator platformsAnimator;
    [SerializeField]
    private Transform leftPlatform;
    [SerializeField]
    private Transform rightPlatform;
    [SerializeField]
    private Transform botLeftPlatform;
    [SerializeField]
    private Transform botRightPlatform;
    /// <summary>
    /// Extra pause added after each platform's fixed 1.567 s collapse wait in Interphase2.
    /// </summary>
    [SerializeField]
    private float timeBetweenDestroyPlatforms;

    /// <summary>
    /// True only until the first NextState call, which loads phase 0, applies its health and
    /// returns Spawn.
    /// </summary>
    private bool _firstLoop = true;
    /// <summary>
    /// Counts how many times each enabled attack has been chosen. Only attacks enabled by the
    /// current phase have keys, and NextAttack picks among those with the lowest count.
    /// </summary>
    private readonly Dictionary<Attack, int> _attacksCounter = new Dictionary<Attack, int>();
    /// <summary>
    /// Raised by OnEnemyDeath when a non-final phase is emptied. Cleared by NextState once it has
    /// advanced to the next phase.
    /// </summary>
    private bool _switchNextPhase;
    private int _currentPhaseIndex;
    private QueenBossConfig _currentPhase;
    private State _currentState;
    /// <summary>
    /// Starts at the default 0, which matches no Attack value, so the first NextAttack excludes
    /// nothing. Afterwards it holds the attack being performed, so that attack is skipped on the
    /// next pick.
    /// </summary>
    private Attack _currentAttack;
    /// <summary>
    /// Handshake with the Saws coroutine, which runs alongside SwordSlashes. SwordSlashes sets it
    /// to retract the saws, and Saws clears it both when it starts and when it sees it set.
    /// </summary>
    private bool _stopSaws;
    /// <summary>
    /// Created by SwordPortals and moved onto the player every frame in LateUpdate. After Destroy,
    /// Unity's null comparison reports it as null, so LateUpdate stops touching it.
    /// </summary>
    private Transform _portalsParent;
    /// <summary>
    /// Holds every hazard spawned by the attacks so Death can destroy whatever is still alive.
    /// StatesLoop drops destroyed entries after each state, so the list does not keep growing over
    /// the fight.
    /// </summary>
    private List<GameObject> _instantiatedObjects = new List<GameObject>(50);

    /// <summary>
    /// Names are hashed once so the many SetTrigger, SetInteger and SetBool calls avoid string
    /// lookups; each string must match the parameter name in the relevant Animator controller.
    /// AnimatorStatus selects the boss pose: the attacks use 1 to 6, 0 returns to idle and Spawn
    /// also uses -2 and -1.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorSlash = Animator.StringToHash("slash");
    private static readonly int AnimatorOnrush = Animator.StringToHash("hAttack");
    private static readonly int AnimatorAttack1 = Animator.StringToHash("shortAtt1");
    private static readonly int AnimatorAttack2 = Animator.StringToHash("shortAtt2");
    private static readonly int AnimatorAttack3 = Animator.StringToHash("shortAtt3");
    private static readonly int AnimatorInterphase1 = Animator.StringToHash("interfase1");
    private static readonly int AnimatorInterphase2 = Animator.StringToHash("interfase2");
    private static readonly int AnimatorInterphase2Fall = Animator.StringToHash("interfase2Fall");
    private static readonly int AnimatorCameraDown = Animator.StringToHash("CameraDown");
    private static readonly int AnimatorHurt = Animator.StringToHash("QueenHurt");
    private static readonly int AnimatorDeath = Animator.StringToHash("Death");
    private static readonly int AnimatorAttack = Animator.StringToHash("Attack");
    private static readonly int AnimatorEnd = Animator.StringToHash("End");
    private static readonly int AnimatorActive = Animator.StringToHash("Active");
    private static readonly int AnimatorKill = Animator.StringToHash("Kill");
    private static readonly int AnimatorSelected = Animator.StringToHash("Selected");
    private static readonly int AnimatorExplosion = Animator.StringToHash("explosion");
    private static readonly int PlatformsAnimatorLeft = Animator.StringToHash("PlatSideLeft");
    private static readonly int PlatformsAnimatorRight = Animator.StringToHash("PlatSideRight");
    private static readonly int PlatformsAnimatorBotLeft = Animator.StringToHash("PlatBottomLeft");
    private static readonly int PlatformsAnimatorBotRight = Animator.StringToHash("PlatBottomRight");
    private static readonly int KingAnimatorHide = Animator.StringToHash("Hide");
    /// <summary>
    /// Shader property IDs for the light zone material: the hole diameter, plus an opening value
    /// and a vanish value for each of the three holes. LightDead writes them all through a
    /// MaterialPropertyBlock.
    /// </summary>
    private static readonly int ShaderHoleSize = Shader.PropertyToID("_AreaSizeMax");
    private static readonly int ShaderStatus1 = Shader.PropertyToID("_status1");
    private static readonly int ShaderStatus2 = Shader.PropertyToID("_status2");
    private static readonly int ShaderStatus3 = Shader.PropertyToID("_status3");
    private static readonly int ShaderVanish1 = Shader.PropertyToID("_vanish1");
    private static readonly int ShaderVanish2 = Shader.PropertyToID("_vanish2");
    private static readonly int ShaderVanish3 = Shader.PropertyToID("_vanish3");
    private static readonly int SlashCape = Animator.StringToHash("SlashCape");
    private static readonly int FlashWhite = Animator.StringToHash("FlashWhite");
    private static readonly int PowerUp = Animator.StringToHash("PowerUp");

    /// <summary>
    /// StartCoroutine runs StatesLoop up to its first yield immediately, so NextState writes phase
    /// 0's health during this call, after base.Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        cam = Camera.main;
        StartCoroutine(StatesLoop());
    }

    /// <summary>
    /// Runs after Update, so the portal ring follows the player's position for this frame. The
    /// camera keeps cameraTarget's depth, while its x and y stay as ProCamera2D set them.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (_portalsParent != null)
        {
            _portalsParent.position = KingVariables._theKing.transform.position;
        }

        Vector3 positionCam = ProCamera2D.Instance.transform.position;
        positionCam.z = cameraTarget.position.z;

        ProCamera2D.Instance.transform.position = positionCam;
    }

    /// <summary>
    /// Decides in priority order: first call, then a pending phase switch, then alive or dead. The
    /// switch is checked before health, because OnEnemyDeath revives the boss before raising
    /// _switchNextPhase. With three phases: phase 0 emptied gives index 1 and Interphase1; phase 1
    /// emptied gives index 2 and Interphase2.
    /// </summary>
    private State NextState()
    {
        if (_firstLoop)
        {
            _firstLoop = false;
            _currentPhase = phases[_currentPhaseIndex];

            // Each difficulty branch sets all four health values to the same phase figure, so the
            // boss starts full. A difficulty with no case leaves health untouched.
            switch (GameManager.Instance._difficulty)
            {
                case Difficulty.Easy:
                    health.InitialHealth = _currentPhase.easyHealth;
                    health.MaximumHealth = _currentPhase.easyHealth;
                    health.CurrentHealth = _currentPhase.easyHealth;
                    health.BaseHealth = _currentPhase.easyHealth;
                    break;
                case Difficulty.Normal:
                    health.InitialHealth = _currentPhase.normalHealth;
                    health.MaximumHealth = _currentPhase.normalHealth;
                    health.CurrentHealth = _currentPhase.normalHealth;
                    health.BaseHealth = _currentPhase.normalHealth;
                    break;
                case Difficulty.Hard:
                    health.InitialHealth = _currentPhase.hardHealth;
                    health.MaximumHealth = _currentPhase.hardHealth;
                    health.CurrentHealth = _currentPhase.hardHealth;
                    health.BaseHealth = _currentPhase.hardHealth;
                    break;
            }

            ResetAttacksCounter();

            return State.Spawn;
        }

        if (_switchNextPhase)
        {
            // The index moves before the lookup, so this reads the following config. OnEnemyDeath
            // raises the flag only when another phase exists, which keeps the index in range.
            _currentPhase = phases[++_currentPhaseIndex];
            ResetAttacksCounter();

            _switchNextPhase = false;
            return _currentPhaseIndex == 1 ? State.Interphase1 : State.Interphase2;
        }

        if (health.IsAlive)
        {
            return State.Attack;
        }

        // Reached only when health is gone and no switch is pending. Emptying the last phase stops
        // this loop in OnEnemyDeath and starts Death directly.
        return State.Death;
    }

    /// <summary>
    /// Syncs the counter keys with the current phase's enabledAttacks mask. Enabled attacks keep
    /// their count, disabled ones are dropped, and newly enabled ones start at the lowest existing
    /// count. Example: {SwordSlashes 3, LightDead 2} with a phase enabling SwordSlashes and
    /// Onrushes becomes {SwordSlashes 3, Onrushes 2}.
    /// </summary>
    private void ResetAttacksCounter()
    {
        // Taken before any removal, so a dropped attack's count can still set the starting value.
        // On the first phase the dictionary is empty and every attack starts at 0.
        int minCounter = _attacksCounter.Count > 0 ? _attacksCounter.Min(pair => pair.Value) : 0;

        foreach (Attack attack in Enum.GetValues(typeof(Attack)))
        {
            if ((attack & _currentPhase.enabledAttacks) != 0)
            {
                if (!_attacksCounter.ContainsKey(attack))
                {
                    _attacksCounter[attack] = minCounter;
                }
            }
            else
            {
                if (_attacksCounter.ContainsKey(attack))
                {
                    _attacksCounter.Remove(attack);
                }
            }
        }
    }

    /// <summary>
    /// Picks uniformly at random among the attacks with the lowest count, excluding the current
    /// one, and counts the pick. Example: {A 1, B 1, C 2} after A gives B, making {A 1, B 2, C 2};
    /// then A is the only eligible one. Min throws on an empty dictionary, so each phase needs at
    /// least one enabled attack.
    /// </summary>
    private Attack NextAttack()
    {
        int minCounter = _attacksCounter.Min(pair => pair.Value);

        var availableAttacks = _attacksCounter
            .Where(pair => pair.Key != _currentAttack && pair.Value <= minCounter)
            .Select(pair => pair.Key)
            .ToArray();

        // Happens when only the current attack is at the lowest count, for example in a phase that
        // enables a single attack. That attack is repeated and its count is left unchanged.
        if (availableAttacks.Length == 0)
        {
            return _currentAttack;
        }

        var nextAttack = availableAttacks[Random.Range(0, availableAttacks.Length)];
        _attacksCounter[nextAttack] += 1;
        return nextAttack;
    }

    /// <summary>
    /// Yielding the state's IEnumerator makes Unity run it as a nested coroutine and resume here
    /// only when it finishes, so states never overlap. The loop ends when the component is disabled
    /// or Death has begun; StopAllCoroutines in OnEnemyDeath also ends it.
    /// </summary>
    private IEnumerator StatesLoop()
    {
        do
        {
            yield return NextState() switch
            {
                State.Spawn => Spawn(),
                State.Attack => Attacks(),
                State.Interphase1 => Interphase1(),
                State.Interphase2 => Interphase2(),
                State.Death => Death(),
                _ => throw new ArgumentOutOfRangeException()
            };
            // Unity's == null is true for destroyed objects, so this keeps only spawned objects
            // that still exist.
            _instantiatedObjects = _instantiatedObjects.Where(obj => obj != null).ToList();
        }
        while (isActiveAndEnabled && _currentState != State.Death);
    }

    /// <summary>
    /// Set through FirstFungusIntroDone and SecondFungusIntroDone. Spawn waits on these flags to
    /// resume after each dialogue block, and nothing here resets them.
    /// </summary>
    [HideInInspector] public bool _firstFungusIntroDone;
    [HideInInspector] public bool _secondFungusIntroDone;
    /// <summary>
    /// _flowchart runs the intro blocks First, Second and Wiped; _afterCombatFlowchart runs Init at
    /// the end of deathAnime.
    /// </summary>
    [SerializeField] Flowchart _flowchart;
    [SerializeField] Flowchart _afterCombatFlowchart;
    /// <summary>
    /// Public so the dialogue can report completion. It releases Spawn's wait after block First.
    /// </summary>
    public void FirstFungusIntroDone()
    {
        _firstFungusIntroDone = true;
    }

    /// <summary>
    /// Releases both Spawn's wait after block Second and its wait after block Wiped, because both
    /// check this flag.
    /// </summary>
    public void SecondFungusIntroDone()
    {
        _secondFungusIntroDone = true;
    }

    /// <summary>
    /// The saved key FirstStartQueenDone chooses between the long two-dialogue intro and the short
    /// intro for later attempts. The key is saved only when the long intro completes, so leaving
    /// midway replays it. The boss body stays hidden until the intro ends, and the player is
    /// unfrozen after the PowerUp animation.
    /// </summary>
    IEnumerator Spawn()
    {
        _currentState = State.Spawn;
        // Every object with this tag is disabled for the fight, and nothing in this class
        // re-enables them.
        foreach (GameObject kingHeal in GameObject.FindGameObjectsWithTag("KingCameraHeal"))
        {
            kingHeal.SetActive(false);
        }

        enemyBody.SetActive(false);

        // Primera vez que lo ve
        if (!ESAsync.KeyExists("FirstStartQueenDone"))
        {
            //--------------------------------------Fungus - first dialog------------------------
            characterAnimator.SetInteger(AnimatorStatus, -2);
            yield return new WaitForSeconds(4);

            _flowchart.ExecuteBlock("First");
            yield return new WaitUntil(() => _firstFungusIntroDone);

            //--------------------------------------Fungus - second dialog------------------------
            characterAnimator.SetInteger(AnimatorStatus, -1);
            yield return new WaitForSeconds(4);

            _flowchart.ExecuteBlock("Second");
            yield return new WaitUntil(() => _secondFungusIntroDone);

            //---------------------------------------Power up-----------------------------------
            characterAnimator.SetInteger(AnimatorStatus, 0);
            yield return new WaitForSeconds(1f);

            // PowerUp is held true for a fixed 6.25 s and cleared before the player is unfrozen.
            KingVariables._kingAnimator.SetBool(PowerUp, true);
            yield return new WaitForSeconds(6.25f);
            KingVariables._kingAnimator.SetBool(PowerUp, false);
            FreezeKingScript.UnFreezeKingStatic();

            yield return new WaitForSeconds(2f);

            // Written only after the full intro, which makes the else branch run on every later
            // spawn.
            ESAsync.Save("FirstStartQueenDone", true);
        }
        // Siguiendo veces
        else
        {
            //--------------------------------------Fungus------------------------
            characterAnimator.SetInteger(AnimatorStatus, -1);
            yield return new WaitForSeconds(2f);

            //---------------------------------------Power up-----------------------------------
            _flowchart.ExecuteBlock("Wiped");
            // Waits for the same flag as the second dialogue, so block Wiped has to call
            // SecondFungusIntroDone for the fight to start.
            yield return new WaitUntil(() => _secondFungusIntroDone);

            characterAnimator.SetInteger(AnimatorStatus, 0);
            yield return new WaitForSeconds(1f);

            KingVariables._kingAnimator.SetBool(PowerUp, true);
            yield return new WaitForSeconds(6.25f);
            KingVariables._kingAnimator.SetBool(PowerUp, false);
            FreezeKingScript.UnFreezeKingStatic();

            yield return new WaitForSeconds(2f);
        }
        // Shown only here, so the boss body stays hidden for the whole intro.
        enemyBody.SetActive(true);
    }
    /// <summary>
    /// Each Attack state runs exactly one attack coroutine. Afterwards StatesLoop calls NextState
    /// again, which is where a pending phase switch or a death is noticed.
    /// </summary>
    IEnumerator Attacks()
    {
        _currentState = State.Attack;

        // Combined mask values have no case, but NextAttack never returns one, because the counter
        // keys come from single enum values.
        yield return NextAttack() switch
        {
            Attack.SwordSlashes => SwordSlashes(),
            Attack.LightDead => LightDead(),
            Attack.LightSatellites => LightSatellites(),
            Attack.SwordPortals => SwordPortals(),
            Attack.Onrushes => Onrushes(),
            Attack.MeleeAttacks => MeleeAttacks(),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Teleports the boss to a random configured spot, warns, then turns her toward the room
    /// centre. She fires an even number of slash hazards at the player's position, optionally with
    /// wall saws running alongside. Each slash is its own coroutine, so this loop only paces their
    /// start times and later slashes overlap earlier ones.
    /// </summary>
    IEnumerator SwordSlashes()
    {
        _currentAttack = Attack.SwordSlashes;

        yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBeforeBossAppear);
        transform.position = _currentPhase.swordSlashes.bossPositions.RandomElement().position;
        warningFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(_currentPhase.swordSlashes.warningDuration);

        // Faces toward the room centre: left of centre faces right; anywhere else, including
        // exactly on the centre, faces left. The other teleporting attacks repeat this rule.
        if (transform.position.x < _currentPhase.roomCenter.position.x)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }

        characterAnimator.SetInteger(AnimatorStatus, 2);
        _currentPhase.swordSlashes.bossAppearFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(0.833f);

        characterAnimator.SetBool(SlashCape, true);

        if (_currentPhase.swordSlashes.enableSaws)
        {
            // Started, not yielded, so the saws run alongside the slashes and are stopped through
            // _stopSaws below.
            StartCoroutine(Saws());
        }

        int slashesAmount = _currentPhase.swordSlashes.slashAmount.RandomRoundedInt();

        // An odd roll is rounded up to the next even number, so 5 becomes 6 while 4 stays 4.
        if (slashesAmount % 2 != 0)
        {
            slashesAmount++;
        }

        for (int i = 0; i < slashesAmount; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBeforeFirstSlash);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBetweenSlashes);
            }

            characterAnimator.SetTrigger(AnimatorSlash);

            // Not awaited: each slash reads the player's position when it starts and finishes on
            // its own schedule.
            StartCoroutine(Slash());
        }

        yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBeforeBossDisappear);

        // Tells Saws to retract. If saws were disabled, the flag stays set until the next Saws
        // start clears it.
        _stopSaws = true;

        characterAnimator.SetBool(SlashCape, false);
        characterAnimator.SetInteger(AnimatorStatus, 0);
        _currentPhase.swordSlashes.bossAppearFeedbacks?.StopFeedbacks();
        _currentPhase.swordSlashes.bossDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.833f);
    }

    /// <summary>
    /// Spawns one slash at the player's current position with a random rotation. It goes through a
    /// load stage (fixed 0.5 s plus timeBeforeSlashExplosion), then explosion and end. The object
    /// is destroyed 2 s after the End trigger, and it is listed in _instantiatedObjects so Death
    /// can remove it sooner.
    /// </summary>
    IEnumerator Slash()
    {
        Animator slash = Instantiate(_currentPhase.swordSlashes.slashPrefab);
        _instantiatedObjects.Add(slash.gameObject);
        slash.transform.position = KingVariables._theKing.transform.position;
        slash.transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360f), Vector3.forward);

        _currentPhase.swordSlashes.slashStartLoadFeedbacks?.PlayFeedbacks(slash.transform.position);
        yield return new WaitForSeconds(0.5f);

        _currentPhase.swordSlashes.slashEndLoadFeedbacks?.PlayFeedbacks(slash.transform.position);
        yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBeforeSlashExplosion);

        slash.SetTrigger(AnimatorAttack);
        _currentPhase.swordSlashes.slashExplosionFeedbacks?.PlayFeedbacks(slash.transform.position);
        yield return new WaitForSeconds(_currentPhase.swordSlashes.timeBeforeSlashDestroy);

        slash.SetTrigger(AnimatorEnd);

        Destroy(slash.gameObject, 2f);
    }

    /// <summary>
    /// Spawns one saw at each wall spawn point and holds them until _stopSaws is raised. Clearing
    /// the flag first discards a value left over from an earlier SwordSlashes without saws. After
    /// the End triggers, it waits 2 s and one more frame before destroying both.
    /// </summary>
    IEnumerator Saws()
    {
        Animator leftSaw = Instantiate(_currentPhase.swordSlashes.sawPrefab, _currentPhase.swordSlashes.leftWallSawSpawn.position, Quaternion.identity);
        _instantiatedObjects.Add(leftSaw.gameObject);
        Animator rightSaw = Instantiate(_currentPhase.swordSlashes.sawPrefab, _currentPhase.swordSlashes.rightWallSawSpawn.position, Quaternion.identity);
        _instantiatedObjects.Add(rightSaw.gameObject);
        _stopSaws = false;

        _currentPhase.swordSlashes.sawsAppearFeedbacks?.PlayFeedbacks();
        yield return new WaitUntil(() => _stopSaws);

        _stopSaws = false;

        rightSaw.SetTrigger(AnimatorEnd);
        leftSaw.SetTrigger(AnimatorEnd);
        _currentPhase.swordSlashes.sawsDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(2f);

        yield return null;
        Destroy(rightSaw.gameObject);
        Destroy(leftSaw.gameObject);
    }

    /// <summary>
    /// A lit zone covers the arena. In each round up to three safe holes open away from the boss;
    /// once open, a player outside every hole during a 0.1 s window takes 30 damage, and then the
    /// holes close. Shader values ramp from 0 to 1 frame by frame.
    /// </summary>
    IEnumerator LightDead()
    {
        _currentAttack = Attack.LightDead;

        SpriteRenderer lightZone = _currentPhase.lightDead.lightZone.GetComponent<SpriteRenderer>();

        yield return new WaitForSeconds(_currentPhase.lightDead.timeBeforeBossAppear);
        transform.position = _currentPhase.lightDead.bossPositions.RandomElement().position;

        warningFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(_currentPhase.lightDead.warningDuration);

        if (transform.position.x < _currentPhase.roomCenter.position.x)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }

        characterAnimator.SetInteger(AnimatorStatus, 1);
        _currentPhase.lightDead.lightZone.SetBool(AnimatorActive, true);
        _currentPhase.lightDead.bossAppearFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(1.945f);

        MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

        lightZone.GetPropertyBlock(propertyBlock);
        // The shader takes a diameter, hence twice the radius used by the distance checks below.
        propertyBlock.SetFloat(ShaderHoleSize, _currentPhase.lightDead.holesRadius * 2);
        lightZone.SetPropertyBlock(propertyBlock);

        int attacksAmount = _currentPhase.lightDead.attacksAmount.RandomRoundedInt();

        for (int i = 0; i < attacksAmount; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.lightDead.timeBeforeFirstAttack);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.lightDead.timeBetweenAttacks);
            }

            // Candidates are the holes farther than 7 units from the boss, shuffled by sorting on
            // fresh GUIDs. holesAmount must not exceed the number of candidates, or the indexing
            // below throws.
            Transform[] holes = _currentPhase.lightDead.holesPositions
                .Where(hole => Vector2.Distance(hole.position, transform.position) > 7)
                .OrderBy(hole => Guid.NewGuid())
                .ToArray();

            // Unused masks are parked at float.MinValue on every axis. The distance from there to
            // the player overflows to infinity, so those masks never count as cover in the damage
            // check. Example: holesAmount 2 uses two shuffled holes and parks mask 3.
            _currentPhase.lightDead.maskPosition1.position = _currentPhase.lightDead.holesAmount >= 1 ? holes[0].position : new Vector3(float.MinValue, float.MinValue, float.MinValue);
            _currentPhase.lightDead.maskPosition2.position = _currentPhase.lightDead.holesAmount >= 2 ? holes[1].position : new Vector3(float.MinValue, float.MinValue, float.MinValue);
            _currentPhase.lightDead.maskPosition3.position = _currentPhase.lightDead.holesAmount >= 3 ? holes[2].position : new Vector3(float.MinValue, float.MinValue, float.MinValue);

            _currentPhase.lightDead.holesStartLoadFeedbacks?.PlayFeedbacks();

            float holeLoadDuration = _currentPhase.lightDead.holesLoadDuration;
            float holeStatus = 0;

            // holeStatus grows by deltaTime / duration each frame, so a 1.5 s duration at 60 fps
            // passes 1 after about 90 frames. Only values up to 1 are written to the shader.
            while (holeStatus <= 1)
            {
                lightZone.GetPropertyBlock(propertyBlock);

                if (_currentPhase.lightDead.holesAmount >= 1)
                {
                    propertyBlock.SetFloat(ShaderStatus1, holeStatus);
                }

                if (_currentPhase.lightDead.holesAmount >= 2)
                {
                    propertyBlock.SetFloat(ShaderStatus2, holeStatus);
                }

                if (_currentPhase.lightDead.holesAmount >= 3)
                {
                    propertyBlock.SetFloat(ShaderStatus3, holeStatus);
                }

                lightZone.SetPropertyBlock(propertyBlock);
                yield return null;
                holeStatus += Time.deltaTime / holeLoadDuration;
            }

            _currentPhase.lightDead.lightZone.SetTrigger(AnimatorKill);

            _currentPhase.lightDead.holesStartLoadFeedbacks?.StopFeedbacks();
            _currentPhase.lightDead.lightZoneKillFeedbacks?.PlayFeedbacks();

            // 0.1 segundos de daño
            float endTime = Time.time + 0.1f;

            // Checked on every frame of the 0.1 s window rather than once, so the player is tested
            // on each of those frames.
            while (Time.time <= endTime)
            {
                if (
                    Vector2.Distance(_currentPhase.lightDead.maskPosition1.position, KingVariables._theKing.transform.position) > _currentPhase.lightDead.holesRadius &&
                    Vector2.Distance(_currentPhase.lightDead.maskPosition2.position, KingVariables._theKing.transform.position) > _currentPhase.lightDead.holesRadius &&
                    Vector2.Distance(_currentPhase.lightDead.maskPosition3.position, KingVariables._theKing.transform.position) > _currentPhase.lightDead.holesRadius
                )
                {
                    // Invulnerability is cleared only around the Damage call and then restored, so
                    // this hit lands even while the player is invulnerable.
                    var invulnerable = KingVariables._health.Invulnerable;
                    KingVariables._health.Invulnerable = false;
                    KingVariables._health.Damage(30, gameObject, 2, 2, false);
                    KingVariables._health.Invulnerable = invulnerable;

                    // The achievement is reported as failed only when the DarkShield skill is
                    // inactive at the moment of the hit.
                    if (!KingVariables._skillController.DarkShieldActive)
                    {
                        Debug.Log("Has sido flasheado. Logro fallado!");
                        AchievementController.Achievements.gotFlashedByQueen();
                    }
                }

                yield return null;
            }

            _currentPhase.lightDead.holesVanishFeedbacks?.PlayFeedbacks();

            float holeVanishDuration = _currentPhase.lightDead.holesVanishDuration;
            holeStatus = 0;

            // Same frame-based ramp as the opening, driving the vanish values instead.
            while (holeStatus <= 1)
            {
                lightZone.GetPropertyBlock(propertyBlock);

                if (_currentPhase.lightDead.holesAmount >= 1)
                {
                    propertyBlock.SetFloat(ShaderVanish1, holeStatus);
                }

                if (_currentPhase.lightDead.holesAmount >= 2)
                {
                    propertyBlock.SetFloat(ShaderVanish2, holeStatus);
                }

                if (_currentPhase.lightDead.holesAmount >= 3)
                {
                    propertyBlock.SetFloat(ShaderVanish3, holeStatus);
                }

                lightZone.SetPropertyBlock(propertyBlock);
                yield return null;
                holeStatus += Time.deltaTime / holeVanishDuration;
            }

            // Both sets of values are cleared so the zone is closed again before the next round,
            // or before the attack ends.
            lightZone.GetPropertyBlock(propertyBlock);

            propertyBlock.SetFloat(ShaderStatus1, 0);
            propertyBlock.SetFloat(ShaderStatus2, 0);
            propertyBlock.SetFloat(ShaderStatus3, 0);

            propertyBlock.SetFloat(ShaderVanish1, 0);
            propertyBlock.SetFloat(ShaderVanish2, 0);
            propertyBlock.SetFloat(ShaderVanish3, 0);

            lightZone.SetPropertyBlock(propertyBlock);
        }

        // Only deactivates the light zone. The zone object is kept, moved between room centres by
        // the interphases and destroyed in Death.
        _currentPhase.lightDead.lightZone.SetBool(AnimatorActive, false);
        yield return new WaitForSeconds(_currentPhase.lightDead.timeBeforeBossDisappear);

        characterAnimator.SetInteger(AnimatorStatus, 0);
        _currentPhase.lightDead.bossAppearFeedbacks?.StopFeedbacks();
        _currentPhase.lightDead.bossDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.945f);
    }

    /// <summary>
    /// Builds concentric rings of projectiles around a point 1.5 units above the boss, with one
    /// visual circle and one ring per projectilesPerCircle entry. Neighbouring rings spin in
    /// opposite directions. Afterwards every projectile explodes one at a time in random order, and
    /// the rings are cleaned up.
    /// </summary>
    IEnumerator LightSatellites()
    {
        _currentAttack = Attack.LightSatellites;

        yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBeforeBossAppear);
        transform.position = _currentPhase.lightSatellites.bossPosition.position;

        warningFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(_currentPhase.lightSatellites.warningDuration);

        if (transform.position.x < _currentPhase.roomCenter.position.x)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }

        characterAnimator.SetInteger(AnimatorStatus, 3);
        _currentPhase.lightSatellites.bossAppearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.083f);

        List<Animator> circles = new List<Animator>();
        List<Transform> projectiles = new List<Transform>();

        for (int i = 0; i < _currentPhase.lightSatellites.projectilesPerCircle.Length; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBeforeFirstCircle);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBetweenCircles);
            }

            Animator circle = Instantiate(_currentPhase.lightSatellites.circlePrefab, transform.position + new Vector3(0, 1.5f), Quaternion.identity);
            circles.Add(circle);
            _instantiatedObjects.Add(circle.gameObject);
            // Circle scale grows with its index: with distanceBetweenCircles 2, rings 0, 1 and 2
            // get 0.6, 0.85 and 1.1.
            float scale = 0.6f + 0.125f * i * _currentPhase.lightSatellites.distanceBetweenCircles;
            circle.transform.GetChild(0).DOScale(new Vector3(scale, scale, 1), 0.3f);
            _currentPhase.lightSatellites.circleAppearFeedbacks?.PlayFeedbacks();
        }

        yield return new WaitForSeconds(0.3f);

        // A plain root holds one child per ring, so each ring can rotate on its own around the
        // same centre.
        Transform projectilesRoot = new GameObject("ProjectilesRoot(GBC)").transform;
        _instantiatedObjects.Add(projectilesRoot.gameObject);

        projectilesRoot.position = transform.position + new Vector3(0, 1.5f);
        for (int i = 0; i < _currentPhase.lightSatellites.projectilesPerCircle.Length; i++)
        {
            // Ring radius and even spacing: with distanceBetweenCircles 2 and 8 projectiles, ring
            // 1 sits 6.8 units out with projectiles 45 degrees apart, starting from a random
            // angle.
            float distanceFromCenter = 4.8f + i * _currentPhase.lightSatellites.distanceBetweenCircles;
            float angleOffset = 360f / _currentPhase.lightSatellites.projectilesPerCircle[i];
            float initAngle = Random.Range(0, 360f);
            int projectilesAmount = _currentPhase.lightSatellites.projectilesPerCircle[i];
            Transform circleRoot = new GameObject("ProjectilesParent(GBC)").transform;
            _instantiatedObjects.Add(circleRoot.gameObject);
            circleRoot.SetParent(projectilesRoot);
            circleRoot.localPosition = Vector3.zero;

            for (int j = 0; j < projectilesAmount; j++)
            {
                Quaternion angle = Quaternion.AngleAxis(initAngle + angleOffset * j, Vector3.forward);
                Transform projectile = Instantiate(_currentPhase.lightSatellites.projectilePrefab, Vector3.zero, angle, circleRoot);
                _instantiatedObjects.Add(projectile.gameObject);
                // Rotating Vector3.right by the projectile's own angle places it on the ring,
                // already oriented along its radius.
                projectile.localPosition = angle * Vector3.right * distanceFromCenter;
                projectiles.Add(projectile);
            }

            // SetSpeedBased makes circleRotationSpeed a rate in degrees per second rather than a
            // duration. Even rings turn toward positive z, odd rings the other way, and
            // SetLoops(-1) repeats until DOKill.
            circleRoot
                .DORotate(
                    new Vector3(0, 0, i % 2 == 0 ? 360 : -360),
                    _currentPhase.lightSatellites.circleRotationSpeed,
                    RotateMode.FastBeyond360
                )
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetDelay(_currentPhase.lightSatellites.timeBeforeBallsMove)
                .SetLoops(-1);
        }

        _currentPhase.lightSatellites.projectilesAppearFeedbacks?.PlayFeedbacks();

        characterAnimator.SetInteger(AnimatorStatus, 4);
        yield return new WaitForSeconds(0.917f);


        // Shuffled by GUID so the explosion order does not follow ring order.
        projectiles = projectiles.OrderBy(p => Guid.NewGuid()).ToList();

        for (int i = 0; i < projectiles.Count; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBeforeFirstExplosion);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBetweenExplosions);
            }

            // The projectile's own child feedbacks and the shared explosion feedbacks fire first,
            // and destruction waits one frame after them. DOKill stops any tween still targeting
            // the transform before it goes.
            projectiles[i].GetComponentInChildren<MMFeedbacks>()?.PlayFeedbacks();
            _currentPhase.lightSatellites.projectileExplosionFeedbacks?.PlayFeedbacks(projectiles[i].position);
            yield return null;
            projectiles[i].DOKill();
            Destroy(projectiles[i].gameObject);
        }

        foreach (Animator circle in circles)
        {
            circle.SetTrigger(AnimatorEnd);
            Destroy(circle.gameObject, 3f);
        }

        // The ring roots carry the infinite rotation tweens, so each is killed before its root is
        // destroyed, and then the root container is destroyed.
        foreach (Transform circleRoot in projectilesRoot)
        {
            circleRoot.DOKill();
            Destroy(circleRoot.gameObject);
        }

        Destroy(projectilesRoot.gameObject);

        _currentPhase.lightSatellites.circlesDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(_currentPhase.lightSatellites.timeBeforeBossDisappear);

        characterAnimator.SetInteger(AnimatorStatus, 0);
        _currentPhase.lightSatellites.projectilesAppearFeedbacks?.StopFeedbacks();
        _currentPhase.lightSatellites.bossAppearFeedbacks?.StopFeedbacks();
        _currentPhase.lightSatellites.bossDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.917f);
    }

    /// <summary>
    /// Places portalAmount portals evenly on a ring that LateUpdate keeps on the player and that
    /// spins continuously. Each round, a highlight runs around the ring and lands on a random
    /// portal, which detaches and fires its sword through Portal; the rest spread out evenly again.
    /// Only the last portal's coroutine is awaited before the ring is removed.
    /// </summary>
    IEnumerator SwordPortals()
    {
        _currentAttack = Attack.SwordPortals;
        _portalsParent = new GameObject("PortalsParent(GBC)").transform;


        yield return new WaitForSeconds(_currentPhase.swordPortals.timeBeforeBossAppear);
        transform.position = _currentPhase.swordPortals.bossPositions.RandomElement().position;

        warningFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(_currentPhase.swordPortals.warningDuration);

        if (transform.position.x < _currentPhase.roomCenter.position.x)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }

        characterAnimator.SetInteger(AnimatorStatus, 5);
        _currentPhase.swordPortals.bossAppearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.833f);

        List<QueenBossSwordPortal> portals = new List<QueenBossSwordPortal>();
        float portalAngleOffset = 360f / _currentPhase.swordPortals.portalAmount;
        float initAngle = Random.Range(0f, 360f);
        Quaternion flipSword = Quaternion.AngleAxis(180f, Vector3.forward);

        for (int i = 0; i < _currentPhase.swordPortals.portalAmount; i++)
        {
            Transform portalRoot = new GameObject("PortalParent(GBC)").transform;
            _instantiatedObjects.Add(portalRoot.gameObject);
            portalRoot.SetParent(_portalsParent);
            portalRoot.localPosition = Vector3.zero;
            // Angles are measured around Vector3.back, so they grow clockwise in the 2D view. The
            // portal sits portalsDistanceFromKing along its root's local x and is turned 180
            // degrees.
            portalRoot.localRotation = Quaternion.AngleAxis(initAngle + i * portalAngleOffset, Vector3.back);

            QueenBossSwordPortal portal = Instantiate(
                _currentPhase.swordPortals.portalPrefab,
                Vector3.zero,
                Quaternion.identity
            );

            _instantiatedObjects.Add(portal.gameObject);
            portal.transform.SetParent(portalRoot);
            portal.transform.localPosition = Vector3.right * _currentPhase.swordPortals.portalsDistanceFromKing;
            portal.transform.localRotation = flipSword;

            portals.Add(portal);
        }

        // With FastBeyond360, SetSpeedBased and infinite loops, the ring turns steadily at
        // portalsRotationSpeed degrees per second.
        _portalsParent.DOLocalRotate(
                new Vector3(0, 0, -359.99f),
                _currentPhase.swordPortals.portalsRotationSpeed,
                RotateMode.FastBeyond360
            )
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .SetLoops(-1);

        _currentPhase.swordPortals.portalsAppearFeedbacks?.PlayFeedbacks();

        Coroutine portalCoroutine = null;

        for (int i = 0; i < _currentPhase.swordPortals.portalAmount; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.swordPortals.timeBeforeFirstPortal);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.swordPortals.timeBetweenPortals);
            }

            // The highlight walks from firstPickedPortal to portals.Count * 4 + randomPortal; that
            // end value modulo Count is randomPortal, so it always stops on the chosen portal.
            // Example: 4 portals, start 1, chosen 2 gives j from 1 to 18, 17 steps of a frame plus
            // 0.1 s, ending on 18 % 4 = 2.
            int firstPickedPortal = Random.Range(0, portals.Count);
            int randomPortal = Random.Range(0, portals.Count);

            for (int j = firstPickedPortal; j <= portals.Count * 4 + randomPortal; j++)
            {
                _currentPhase.swordPortals.portalsHighLightFeedbacks?.PlayFeedbacks();
                portals[j % portals.Count].Animator.SetBool(AnimatorSelected, true);

                // Every highlight except the last is turned off after one frame; the last stays
                // selected while the portal fires.
                if (j < portals.Count * 4 + randomPortal)
                {
                    yield return null;
                    portals[j % portals.Count].Animator.SetBool(AnimatorSelected, false);

                    yield return new WaitForSeconds(0.1f);
                }
            }

            portals[randomPortal].WarningParticles.SetActive(true);

            portalCoroutine = StartCoroutine(
                Portal(portals[randomPortal])
            );

            // Removed only after its coroutine has started, so the index still refers to the
            // chosen portal.
            portals.RemoveAt(randomPortal);

            // The remaining portals tween to even spacing over the interval before the next pick;
            // for example, 4 left end up 90 degrees apart. When the list empties, the division
            // gives infinity, but the loop below does not run.
            portalAngleOffset = 360f / portals.Count;

            for (int j = 0; j < portals.Count; j++)
            {
                Vector3 rotation = Quaternion
                    .AngleAxis(initAngle + j * portalAngleOffset, Vector3.back)
                    .eulerAngles;

                portals[j].transform.parent.DOLocalRotate(rotation, _currentPhase.swordPortals.timeBetweenPortals);
            }
        }

        // Only the last fired portal's coroutine is awaited; earlier ones started sooner and run
        // the same sequence. If portalAmount is 0, this yields null and waits one frame.
        yield return portalCoroutine;
        yield return new WaitForSeconds(_currentPhase.swordPortals.timeBeforeBossDisappear);
        // Destroys the ring together with the portal roots still parented to it. Fired portals
        // were detached and destroy themselves.
        Destroy(_portalsParent.gameObject);

        characterAnimator.SetInteger(AnimatorStatus, 0);
        _currentPhase.swordPortals.bossAppearFeedbacks?.StopFeedbacks();
        _currentPhase.swordPortals.bossDisappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.833f);
    }

    /// <summary>
    /// Detaches the portal so it stops orbiting, then waits timeBeforeSword. The sword extends
    /// along its local x to maxSwordDistance at swordSpeed units per second, holds, and retracts.
    /// The collider is on from the start of the extension until the retraction completes, so the
    /// sword can hit during the whole travel.
    /// </summary>
    IEnumerator Portal(QueenBossSwordPortal portal)
    {
        portal.transform.SetParent(null);
        yield return new WaitForSeconds(_currentPhase.swordPortals.timeBeforeSword);

        portal.ParticlesLeft.Play();
        portal.ParticlesRight.Play();
        portal.WarningParticles.SetActive(false);
        portal.Animator.SetTrigger(AnimatorAttack);

        yield return null;

        // Como el warning particles tiene "Play On Awake" se hace este truco para mostrarlo
        // una vez se cumpla el 1er frame, sin esto se puede retrasar su aparecer bastante
        portal.WarningParticles.SetActive(true);

        //Sword
        Tweener swordTween = portal.Sword
            .DOLocalMoveX(_currentPhase.swordPortals.maxSwordDistance, _currentPhase.swordPortals.swordSpeed, false)
            .SetEase(Ease.Linear)
            .SetSpeedBased();

        portal.BoxCollider2D.enabled = true;
        _currentPhase.swordPortals.swordAppearFeedbacks?.PlayFeedbacks();

        // WaitForCompletion yields until the tween ends. Because the tween is speed-based, that
        // takes maxSwordDistance / swordSpeed seconds.
        yield return swordTween.WaitForCompletion();

        _currentPhase.swordPortals.swordTopFeedbacks?.PlayFeedbacks();
        _currentPhase.swordPortals.swordAppearFeedbacks?.StopFeedbacks();
        portal.ParticlesLeft.Stop();
        portal.ParticlesRight.Stop();

        yield return new WaitForSeconds(_currentPhase.swordPortals.timeBeforeRetreatSword);

        portal.ParticlesLeft.Play();
        portal.ParticlesRight.Play();
        swordTween = portal.Sword
            .DOLocalMoveX(0, _currentPhase.swordPortals.swordSpeed, false)
            .SetEase(Ease.Linear)
            .SetSpeedBased()
            .OnComplete(() => portal.BoxCollider2D.enabled = false);

        _currentPhase.swordPortals.swordRetreatFeedbacks?.PlayFeedbacks();

        yield return swordTween.WaitForCompletion();

        _currentPhase.swordPortals.swordRetreatFeedbacks?.StopFeedbacks();
        portal.ParticlesLeft.Stop();
        portal.ParticlesRight.Stop();

        portal.Animator.SetTrigger(AnimatorEnd);
        // The End animation is triggered, and the portal is removed 0.8 s later.
        Destroy(portal.gameObject, 0.8f);
    }

    /// <summary>
    /// Each onrush teleports the boss to a random height between the two limits, aligns the laser
    /// with her and plays the dash. The first start side is random, and sides alternate after that.
    /// For 1.5 s, bossBody's progress from the starting edge is compared with thresholds, and each
    /// threshold passed drops vertical projectiles and/or a light ring there.
    /// </summary>
    IEnumerator Onrushes()
    {
        _currentAttack = Attack.Onrushes;
        bool onLeft = Random.value > 0.5f;

        for (int i = 0; i < _currentPhase.onrushes.onrushesAmount; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.onrushes.timeBeforeFirstOnrush);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.onrushes.timeBetweenOnrushes);
            }

            transform.position = Vector3.Lerp(
                _currentPhase.onrushes.bossPositionTopLimit.position,
                _currentPhase.onrushes.bossPositionBottomLimit.position,
                Random.value
            );

            Vector3 laserPosition = _currentPhase.onrushes.laser.position;
            laserPosition.y = transform.position.y;

            _currentPhase.onrushes.laser.position = laserPosition;

            // onLeft means starting from the left limit, so she faces right and progress is
            // measured from the left limit.
            if (onLeft)
            {
                FaceRight();
            }
            else
            {
                FaceLeft();
            }

            characterAnimator.SetTrigger(AnimatorOnrush);
            _currentPhase.onrushes.onrushFeedbacks?.PlayFeedbacks();

            float stopTime = Time.time + 1.5f;
            // Straight-line distance between the two limit points, used as the run length that the
            // rolled counts divide.
            float xDistance = Vector2.Distance(
                _currentPhase.onrushes.projectilesLeftLimit.position,
                _currentPhase.onrushes.projectilesRightLimit.position
            );

            // Spacing is length divided by the rolled count, and the first threshold is half a
            // spacing, so spawns sit in the middle of equal slots. Example: length 20 and 4
            // projectiles give spacing 5 and spawn points 2.5, 7.5, 12.5 and 17.5 from the
            // starting edge.
            float distanceBetweenProjectiles = xDistance / Mathf.RoundToInt(
                Random.Range(_currentPhase.onrushes.projectilesAmount.x, _currentPhase.onrushes.projectilesAmount.y)
            );

            float distanceBetweenLightRings = xDistance / Mathf.RoundToInt(
                Random.Range(_currentPhase.onrushes.lightRingsAmount.x, _currentPhase.onrushes.lightRingsAmount.y)
            );

            float nextProjectileDistance = distanceBetweenProjectiles / 2f;
            float nextRingDistance = distanceBetweenLightRings / 2f;

            yield return null;

            // Each check moves its threshold at most once per frame, so at most one projectile
            // pair and one ring are dropped per frame.
            while (Time.time <= stopTime)
            {
                yield return null;

                if (_currentPhase.onrushes.enableProjectiles)
                {
                    if (
                        (onLeft
                            ? _currentPhase.onrushes.bossBody.position.x - _currentPhase.onrushes.projectilesLeftLimit.position.x
                            : _currentPhase.onrushes.projectilesRightLimit.position.x - _currentPhase.onrushes.bossBody.position.x) >= nextProjectileDistance
                    )
                    {
                        Vector3 spawnPosition = onLeft
                            ? new Vector3(_currentPhase.onrushes.projectilesLeftLimit.position.x + nextProjectileDistance, _currentPhase.onrushes.bossBody.position.y)
                            : new Vector3(_currentPhase.onrushes.projectilesRightLimit.position.x - nextProjectileDistance, _currentPhase.onrushes.bossBody.position.y);

                        Animator projectileUp = Instantiate(
                            _currentPhase.onrushes.projectilePrefab,
                            spawnPosition,
                            Quaternion.identity
                        );
                        _instantiatedObjects.Add(projectileUp.gameObject);

                        Animator projectileDown = Instantiate(
                            _currentPhase.onrushes.projectilePrefab,
                            spawnPosition,
                            Quaternion.identity
                        );
                        _instantiatedObjects.Add(projectileDown.gameObject);

                        // One projectile rises to the top corner's height and the other falls to
                        // the bottom corner's height. Both travel at projectilesSpeed units per
                        // second and trigger their End animation on arrival.
                        projectileUp.transform.DOMoveY(
                                _currentPhase.topLeftCorner.position.y,
                                _currentPhase.onrushes.projectilesSpeed
                            )
                            .SetSpeedBased()
                            .SetEase(Ease.Linear)
                            .OnComplete(() => projectileUp.SetTrigger(AnimatorEnd));

                        projectileDown.transform.DOMoveY(
                                _currentPhase.botLeftCorner.position.y,
                                _currentPhase.onrushes.projectilesSpeed
                            )
                            .SetSpeedBased()
                            .SetEase(Ease.Linear)
                            .OnComplete(() => projectileDown.SetTrigger(AnimatorEnd));

                        nextProjectileDistance += distanceBetweenProjectiles;
                        _currentPhase.onrushes.projectileFeedbacks?.PlayFeedbacks();
                    }
                }

                if (_currentPhase.onrushes.enableLightRings)
                {
                    if (
                        (onLeft
                            ? _currentPhase.onrushes.bossBody.position.x - _currentPhase.onrushes.projectilesLeftLimit.position.x
                            : _currentPhase.onrushes.projectilesRightLimit.position.x - _currentPhase.onrushes.bossBody.position.x) >= nextRingDistance
                    )
                    {
                        Vector3 ringSpawnPosition = onLeft
                            ? new Vector3(_currentPhase.onrushes.projectilesLeftLimit.position.x + nextRingDistance, _currentPhase.onrushes.bossBody.position.y)
                            : new Vector3(_currentPhase.onrushes.projectilesRightLimit.position.x - nextRingDistance, _currentPhase.onrushes.bossBody.position.y);

                        Animator ring = Instantiate(
                            _currentPhase.onrushes.lightRingPrefab,
                            ringSpawnPosition,
                            Quaternion.identity
                        );
                        _instantiatedObjects.Add(ring.gameObject);

                        // Each ring explodes 1 s after it appears, through DOTween, independent of
                        // this coroutine.
                        DOVirtual.DelayedCall(
                            1f,
                            () => ring.SetTrigger(AnimatorExplosion)
                        );

                        nextRingDistance += distanceBetweenLightRings;
                        _currentPhase.onrushes.lightRingFeedbacks?.PlayFeedbacks();
                    }
                }
            }

            // Alternates the starting side for the next onrush.
            onLeft = !onLeft;
        }
    }

    /// <summary>
    /// Repeats attacksAmount times: teleports next to the player, warns, faces the player and
    /// strikes. LightRings optionally drops light rings around the arena in parallel and is stopped
    /// at the end.
    /// </summary>
    IEnumerator MeleeAttacks()
    {
        _currentAttack = Attack.MeleeAttacks;
        Coroutine lightRingCoroutine = null;

        if (_currentPhase.meleeAttacks.enableLightRings)
        {
            lightRingCoroutine = StartCoroutine(LightRings());
        }

        for (int i = 0; i < _currentPhase.meleeAttacks.attacksAmount; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(_currentPhase.meleeAttacks.timeBeforeFirstAttack);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.meleeAttacks.timeBetweenAttacks);
            }

            Vector3 newPosition;

            // Within 2 + distanceFromKing of the left corner, the boss appears to the player's
            // right; within the same margin of the right corner, to the left; otherwise on a
            // random side. Example: distanceFromKing 3 and the player 4 units from the left
            // corner: 4 < 5, so she appears 3 units to the right.
            if (KingVariables._theKing.transform.position.x - _currentPhase.botLeftCorner.position.x <
                2 + _currentPhase.meleeAttacks.distanceFromKing)
            {
                newPosition = KingVariables._theKing.transform.position +
                              new Vector3(_currentPhase.meleeAttacks.distanceFromKing, 0);
            }
            else if (_currentPhase.botRightCorner.position.x - KingVariables._theKing.transform.position.x <
                     2 + _currentPhase.meleeAttacks.distanceFromKing)
            {
                newPosition = KingVariables._theKing.transform.position +
                              new Vector3(-_currentPhase.meleeAttacks.distanceFromKing, 0);
            }
            else
            {
                newPosition = KingVariables._theKing.transform.position +
                              (Random.value > 0.5
                                  ? new Vector3(-_currentPhase.meleeAttacks.distanceFromKing, 0)
                                  : new Vector3(_currentPhase.meleeAttacks.distanceFromKing, 0));
            }

            transform.position = newPosition;

            warningFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(_currentPhase.meleeAttacks.warningDuration);

            FacePlayer();
            characterAnimator.SetInteger(AnimatorStatus, 6);

            // Solo hará el ataque largo si no es la primera vez
            if (i != 0)
            {
                // From the second attack on, i % 3 cycles the strikes: i = 1 gives attack 2, 2
                // gives attack 3, 3 gives attack 1 and 4 gives attack 2. The first attack plays
                // attack 1's feedbacks with no strike trigger.
                switch (i % 3)
                {
                    case 0:
                        characterAnimator.SetTrigger(AnimatorAttack1);
                        _currentPhase.meleeAttacks.attack1Feedbacks?.PlayFeedbacks();
                        break;
                    case 1:
                        characterAnimator.SetTrigger(AnimatorAttack2);
                        _currentPhase.meleeAttacks.attack2Feedbacks?.PlayFeedbacks();
                        break;
                    case 2:
                        characterAnimator.SetTrigger(AnimatorAttack3);
                        _currentPhase.meleeAttacks.attack3Feedbacks?.PlayFeedbacks();
                        break;
                }
            }
            else
            {
                _currentPhase.meleeAttacks.attack1Feedbacks?.PlayFeedbacks();
            }

            yield return new WaitForSeconds(1.167f);
        }

        if (lightRingCoroutine != null)
        {
            StopCoroutine(lightRingCoroutine);
        }

        characterAnimator.SetInteger(AnimatorStatus, 0);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Keeps dropping light rings while the boss is in the melee attack, each at a random listed
    /// position more than 7 units from her. The loop ends when the state or attack changes, and
    /// MeleeAttacks also stops it directly. At least one listed position must pass the distance
    /// filter, or ringPositions[0] throws.
    /// </summary>
    IEnumerator LightRings()
    {
        bool firstRing = true;

        while (
            isActiveAndEnabled &&
            _currentState == State.Attack &&
            _currentAttack == Attack.MeleeAttacks
        )
        {
            if (firstRing)
            {
                firstRing = false;
                yield return new WaitForSeconds(_currentPhase.meleeAttacks.timeBeforeFirstRing);
            }
            else
            {
                yield return new WaitForSeconds(_currentPhase.meleeAttacks.timeBetweenRings);
            }

            Transform[] ringPositions = _currentPhase.meleeAttacks.lightRingPositions
                .Where(lr => Vector2.Distance(lr.position, transform.position) > 7)
                .OrderBy(hole => Guid.NewGuid())
                .ToArray();

            // Reuses the onrush light ring prefab, but explodes after the melee phase's
            // ringExplosionDelay.
            Animator ring = Instantiate(
                _currentPhase.onrushes.lightRingPrefab,
                ringPositions[0].position,
                Quaternion.identity
            );
            _instantiatedObjects.Add(ring.gameObject);

            DOVirtual.DelayedCall(
                _currentPhase.meleeAttacks.ringExplosionDelay,
                () => ring.SetTrigger(AnimatorExplosion)
            );

            _currentPhase.meleeAttacks.lightRingFeedbacks?.PlayFeedbacks();
        }
    }

    /// <summary>
    /// Makes the player fully invulnerable, plays the death feedbacks and white flash, then removes
    /// the light zone, every tracked hazard and every healing shard, inactive ones included. It
    /// then hides the boss, freezes and hides the player, saves progress and the boss death,
    /// enables animeStart and disables the main camera. The death animation itself is left to
    /// deathAnime.
    /// </summary>
    IEnumerator Death()
    {
        _currentState = State.Death;
        KingVariables._health.TotalInvulnerable = true;

        yield return null;
        

        deathFeedbacks.PlayFeedbacks();
        characterAnimator.SetTrigger(FlashWhite);

        yield return new WaitForSeconds(0.25f);
        Destroy(_currentPhase.lightDead.lightZone.gameObject);
        
        // Where skips entries that are already destroyed.
        foreach (GameObject obj in _instantiatedObjects.Where(obj => obj != null))
        {
            Destroy(obj);
        }

        foreach (HealingShardItem healingShard in FindObjectsOfType<HealingShardItem>(true))
        {
            Destroy(healingShard.gameObject);
        }

        enemyBody.SetActive(false);
        KingVariables._Character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        FreezeKingScript.FreezeKingStatic();
        KingVariables._kingAnimator.SetBool(KingAnimatorHide, true);
        KingVariables._minion.gameObject.SetActive(false);
        SaveThrone();
        ESAsync.Save("QueenBossDeath", true);
        animeStart.SetActive(true);
        cam.gameObject.SetActive(false);
    }
    /// <summary>
    /// Public entry that starts deathAnime.
    /// </summary>
    public void animeDeath()
    {
        StartCoroutine(deathAnime());
    }
    /// <summary>
    /// Undoes Death's camera switch, plays the boss death trigger and runs the Init block 3 s
    /// later.
    /// </summary>
    IEnumerator deathAnime()
    {
        animeStart.SetActive(false);
        cam.gameObject.SetActive(true);
        characterAnimator.SetTrigger(AnimatorDeath);
        yield return new WaitForSeconds(3f);
        _afterCombatFlowchart.ExecuteBlock("Init");
    }

    /// <summary>
    /// Cutscene between phases 0 and 1. The player is hidden, frozen and moved to kingDownSpawn,
    /// then 2.6 s later has gravity switched off and is moved to kingUpSpawn. After another 7.72 s
    /// they reappear with gravity, and a frame later the code waits until they are grounded. Then
    /// the light zone is centred on phase 1's room and the boss becomes damageable again.
    /// </summary>
    IEnumerator Interphase1()
    {
        KingVariables._Character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        FreezeKingScript.FreezeKingStatic();
        KingVariables._kingAnimator.SetBool(KingAnimatorHide, true);

        // One frame passes between hiding the player and teleporting them.
        yield return null;
        KingVariables._theKing.transform.position = kingDownSpawn.position;

        characterAnimator.SetTrigger(AnimatorInterphase1);

        yield return new WaitForSeconds(2.6f);
        FreezeKingScript.GravityOffStatic();
        KingVariables._theKing.transform.position = kingUpSpawn.position;

        yield return new WaitForSeconds(7.72f);

        KingVariables._kingAnimator.SetBool(KingAnimatorHide, false);
        FreezeKingScript.GravityOnStatic();

        yield return null;
        yield return new WaitUntil(() => KingVariables._corgiController.State.IsGrounded);

        Vector3 lightZonePos = _currentPhase.lightDead.lightZone.transform.position;
        lightZonePos.x = phases[1].roomCenter.position.x;
        lightZonePos.y = phases[1].roomCenter.position.y;

        _currentPhase.lightDead.lightZone.transform.position = lightZonePos;
        // Ends the invulnerability that OnEnemyDeath set when phase 0 was emptied.
        health.Invulnerable = false;

        FreezeKingScript.UnFreezeKingStatic();
        yield return null;

        FreezeKingScript.UnFreezeKingStatic();
    }

    /// <summary>
    /// Cutscene between phases 1 and 2. The boss becomes invulnerable, and the four platforms
    /// collapse one at a time, always the one nearest the player, until the player falls below
    /// kingUpMinYPosition. The player is then frozen at kingDownSpawn with stance change and sleep
    /// disabled while the camera and fall animations play. Afterwards the light zone moves to phase
    /// 0's room centre and control returns.
    /// </summary>
    IEnumerator Interphase2()
    {
        health.Invulnerable = true;

        // Entra el jefe
        characterAnimator.SetTrigger(AnimatorInterphase2);
        characterAnimator.SetInteger(AnimatorStatus, 5);
        _currentPhase.swordPortals.bossAppearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.8f);

        // Se destruyen las plataformas
        List<Transform> platforms = new List<Transform>
        {
            leftPlatform,
            rightPlatform,
            botLeftPlatform,
            botRightPlatform
        };

        for (int i = 0; i < 4; i++)
        {
            // Re-sorted on every pass, so each collapse targets the platform nearest the player's
            // current position.
            Transform nearestPlatform =
                platforms.OrderBy(p => Vector2.Distance(p.position, KingVariables._theKing.transform.position))
                    .First();

            platforms.Remove(nearestPlatform);

            if (nearestPlatform == leftPlatform)
            {
                platformsAnimator.SetTrigger(PlatformsAnimatorLeft);
            }
            else if (nearestPlatform == rightPlatform)
            {
                platformsAnimator.SetTrigger(PlatformsAnimatorRight);
            }
            else if (nearestPlatform == botLeftPlatform)
            {
                platformsAnimator.SetTrigger(PlatformsAnimatorBotLeft);
            }
            else if (nearestPlatform == botRightPlatform)
            {
                platformsAnimator.SetTrigger(PlatformsAnimatorBotRight);
            }

            yield return new WaitForSeconds(1.567f);
            // Checked after each collapse: the loop ends early once the player has fallen;
            // otherwise all four platforms go.
            if (KingVariables._theKing.transform.position.y <= kingUpMinYPosition.position.y)
            {
                break;
            }

            yield return new WaitForSeconds(timeBetweenDestroyPlatforms);
        }

        characterAnimator.SetInteger(AnimatorStatus, 0);
        _currentPhase.swordPortals.bossAppearFeedbacks?.StopFeedbacks();
        _currentPhase.swordPortals.bossDisappearFeedbacks?.PlayFeedbacks();

        // Se espera un tiempo
        yield return new WaitUntil(() => KingVariables._theKing.transform.position.y <= kingUpMinYPosition.position.y);

        // Se congela al player
        FreezeKingScript.FreezeKingStatic();
        // Teleports the player to kingDownSpawn after the fall is detected, before the camera and
        // fall animations.
        KingVariables._theKing.transform.position = kingDownSpawn.position;
        KingVariables._skillController.canToNoCombatStance = false;
        KingVariables._skillController.canSleep = false;
        KingVariables._Character.Face(Character.FacingDirections.Right);


        // Animación de caida
        characterAnimator.SetTrigger(AnimatorCameraDown);
        yield return new WaitForSeconds(3f);
        characterAnimator.SetTrigger(AnimatorInterphase2Fall);
        yield return new WaitForSeconds(11.5f);

        health.Invulnerable = false;

        Vector3 lightZonePos = _currentPhase.lightDead.lightZone.transform.position;
        lightZonePos.x = phases[0].roomCenter.position.x;
        lightZonePos.y = phases[0].roomCenter.position.y;

        _currentPhase.lightDead.lightZone.transform.position = lightZonePos;

        health.Invulnerable = false;

        FreezeKingScript.UnFreezeKingStatic();

        KingVariables._skillController.canToNoCombatStance = true;
        KingVariables._skillController.canSleep = true;
    }

    /// <summary>
    /// After 5.08 s, pushes the player horizontally away from phase 2's room centre with a force of
    /// 10, set every frame, until they touch the wall on that side. A player right of the centre
    /// goes right; otherwise left.
    /// </summary>
    IEnumerator Repulse()
    {
        yield return new WaitForSeconds(5.08f);

        Vector2 repulseForce = Vector2.right * 10f;

        if (KingVariables._theKing.transform.position.x > phases[2].roomCenter.position.x)
        {
            repulseForce.x = Mathf.Abs(repulseForce.x);

            while (!KingVariables._corgiController.State.IsCollidingRight)
            {
                KingVariables._corgiController.SetForce(repulseForce);
                yield return null;
            }
        }
        else
        {
            repulseForce.x = -Mathf.Abs(repulseForce.x);

            while (!KingVariables._corgiController.State.IsCollidingLeft)
            {
                KingVariables._corgiController.SetForce(repulseForce);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Records the end of the fight as a save point. It saves the map and the skill save point and
    /// stores the player's maximum health as current health. It marks thrones[18] as available and
    /// as the throne the player comes from, and writes the scene, entry point, gem and arrow counts
    /// under the listed keys.
    /// </summary>
    private void SaveThrone()
    {
        FindObjectOfType<GUIManager>()?.SaveMap();
        KingVariables._skillController.SavePoint();
        StartCoroutine(GameManager.Instance.ActivateGameLogo());

        if (KingVariables._theKing != null)
        {
            // Stores MaximumHealth rather than the current value, so the saved health is full.
            ESAsync.Save("currentHealth", KingVariables._theKing.GetComponent<Health>().MaximumHealth);
        }

        KingThrone throne = GameManager.Instance.thrones[18];
        throne.available = true;
        GameManager.Instance.ThroneFrom = throne;
        ESAsync.Save("ActualSceneName", throne.sceneName);
        ESAsync.Save("ActualSceneEntryPoint", throne.entryPointIndex);
        ESAsync.Save("nTexture", 18);
        ESAsync.Save("nGems", KingVariables._characterHealing.CurrentHealingLoads);
        ESAsync.Save("nArrows", KingVariables._bowController.ShotAmount);
        ESAsync.Save("Throne." + throne.sceneName + ".PalaceThrone", true);
        ESAsync.Save("Throne.Discovered." + throne.sceneName, true);
        ESAsync.DeleteKey("ActualMiniThronePath");
        ESAsync.Save<string>("LastThroneScene", throne.sceneName);
    }

    /// <summary>
    /// The base handler always runs; only the hurt animation is skipped once Death has begun.
    /// </summary>
    protected override void OnEnemyHitDamage(
        Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration)
    {
        base.OnEnemyHitDamage(receiver, instigator, damage, flickerDuration, invincibilityDuration);
        if (_currentState == State.Death)
        {
            return;
        }

        characterAnimator.SetTrigger(AnimatorHurt);
    }

    /// <summary>
    /// Emptying a non-final phase does not kill the boss: health is refilled for the next phase and
    /// she is revived and made invulnerable until the interphase ends. The running attack finishes
    /// before NextState acts on _switchNextPhase. Emptying the final phase stops every coroutine on
    /// this component, including StatesLoop and any attack, and runs Death directly.
    /// </summary>
    protected override void OnEnemyDeath()
    {
        base.OnEnemyDeath();

        if (_currentPhaseIndex < phases.Length - 1)
        {
            // Health is refilled for the phase that comes next; NextState advances _currentPhase to
            // it afterwards.
            QueenBossConfig nextPhase = phases[_currentPhaseIndex + 1];
            switch (GameManager.Instance._difficulty)
            {
                case Difficulty.Easy:
                    health.InitialHealth = nextPhase.easyHealth;
                    health.MaximumHealth = nextPhase.easyHealth;
                    health.CurrentHealth = nextPhase.easyHealth;
                    health.BaseHealth = nextPhase.easyHealth;
                    break;
                case Difficulty.Normal:
                    health.InitialHealth = nextPhase.normalHealth;
                    health.MaximumHealth = nextPhase.normalHealth;
                    health.CurrentHealth = nextPhase.normalHealth;
                    health.BaseHealth = nextPhase.normalHealth;
                    break;
                case Difficulty.Hard:
                    health.InitialHealth = nextPhase.hardHealth;
                    health.MaximumHealth = nextPhase.hardHealth;
                    health.CurrentHealth = nextPhase.hardHealth;
                    health.BaseHealth = nextPhase.hardHealth;
                    break;
            }

            health.Revive();
            health.Invulnerable = true;
            _switchNextPhase = true;
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(Death());
        }
    }

    /// <summary>
    /// Facing is the sign of enemyBody's x scale: positive faces right and negative faces left,
    /// with Abs keeping the magnitude. A boss at exactly the player's x faces left.
    /// </summary>
    public void FacePlayer()
    {
        Vector3 enemyScale = enemyBody.transform.localScale;

        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            enemyScale.x = Mathf.Abs(enemyScale.x);
        }
        else
        {
            enemyScale.x = -Mathf.Abs(enemyScale.x);
        }

        enemyBody.transform.localScale = enemyScale;
    }

    /// <summary>
    /// Same sign convention as FacePlayer, forced to face right.
    /// </summary>
    public void FaceRight()
    {
        Vector3 enemyScale = enemyBody.transform.localScale;
        enemyScale.x = Mathf.Abs(enemyScale.x);

        enemyBody.transform.localScale = enemyScale;
    }

    /// <summary>
    /// Same sign convention, forced to face left.
    /// </summary>
    public void FaceLeft()
    {
        Vector3 enemyScale = enemyBody.transform.localScale;
        enemyScale.x = -Mathf.Abs(enemyScale.x);

        enemyBody.transform.localScale = enemyScale;
    }
}
