/*
 * Runs a multi-phase boss fight as one coroutine loop. On each pass, Decide advances the phase
 * once health has run out, then picks the state (spawn, sword, melee or death) and then the
 * attack, and Loop awaits the matching coroutine before deciding again. A new phase resets health
 * for the current difficulty, revives the boss and rebuilds _attacksCounter, which keeps the
 * regular attacks picked least-used-first. The sword is tracked by _haveSword, _swordInLeftWall
 * and _sword, so moves between the sword and melee groups go through a throw or a recover attack.
 * StartBoss or StartBossSkipIntro starts the loop, ContinueIntro and ContinueDeath release its
 * waits on the Fungus flowchart blocks, and Start and AlreadyDead restore the saved intro and
 * death states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds on IController, which supplies the health and characterAnimator members used throughout;
/// position, facing and rotation are set directly on transform.
/// </summary>
public class EmperorBossController : IController {
    /// <summary>
    /// Each state has its own bit, but the code only compares states with ==, so they behave as
    /// plain values.
    /// </summary>
    [Flags]
    public enum State {
        Spawn = 1 << 0,
        SwordAttacks = 1 << 1,
        MeleeAttacks = 1 << 2,
        Death = 1 << 3,
    }

    /// <summary>
    /// Every attack is a distinct bit, so the group constants below can be tested with one mask,
    /// e.g. (_currentAttack &amp; MeleeAttacks) != 0 holds for any of the four melee attacks.
    /// </summary>
    [Flags]
    public enum Attack {
        SwordSlash = 1 << 0,
        SwordVerticalAttack = 1 << 1,
        SwordThrowWall = 1 << 2,
        SwordThrowProjectile = 1 << 3,
        SwordRecoverNormal = 1 << 4,
        SwordRecoverAttack = 1 << 5,
        
        MeleeVerticalFinger = 1 << 6,
        MeleeHorizontalFinger = 1 << 7,
        MeleeVerticalKick = 1 << 8,
        MeleeHorizontalKick = 1 << 9,
    }

    /// <summary>
    /// SwordAttacks and MeleeAttacks are the regular attacks counted in _attacksCounter;
    /// SwordToMelee and MeleeToSword are the transition attacks that throw the sword away or take
    /// it back, and ResetAttacksCounter leaves those four out of the counter.
    /// </summary>
    private const Attack SwordAttacks = Attack.SwordSlash | Attack.SwordVerticalAttack;
    private const Attack MeleeAttacks = Attack.MeleeVerticalFinger | Attack.MeleeHorizontalFinger 
        | Attack.MeleeVerticalKick | Attack.MeleeHorizontalKick;
    private const Attack SwordToMelee = Attack.SwordThrowWall | Attack.SwordThrowProjectile;
    private const Attack MeleeToSword = Attack.SwordRecoverNormal | Attack.SwordRecoverAttack;

    /// <summary>
    /// Hashed once so the animator setters take integer IDs; RoomBattle, DoorsOpen, SwordNailed and
    /// Dead are used as bools, status as an integer, the rest as triggers, and Destroy is set on
    /// the slash wave's own animator rather than the boss's.
    /// </summary>
    private static readonly int AnimatorBattle = Animator.StringToHash("RoomBattle");
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorSlash1 = Animator.StringToHash("slash1");
    private static readonly int AnimatorSlash2 = Animator.StringToHash("slash2");
    private static readonly int AnimatorSlash3 = Animator.StringToHash("slash3");
    private static readonly int AnimatorThrowSword = Animator.StringToHash("throwSword");
    private static readonly int AnimatorHorizontalFinger = Animator.StringToHash("hFinger");
    private static readonly int AnimatorVerticalFinger = Animator.StringToHash("vFinger");
    private static readonly int AnimatorHorizontalKick = Animator.StringToHash("hKick");
    private static readonly int AnimatorVerticalKick = Animator.StringToHash("vKick");
    private static readonly int AnimatorSwordNailed = Animator.StringToHash("SwordNailed");
    private static readonly int AnimatorDead = Animator.StringToHash("Dead");
    private static readonly int AnimatorStartDead = Animator.StringToHash("startDead");
    private static readonly int AnimatorDoorsOpen = Animator.StringToHash("DoorsOpen");
    private static readonly int AnimatorStartIdle = Animator.StringToHash("startIdle");
    private static readonly int AnimatorSlashDestroy = Animator.StringToHash("Destroy");

    /// <summary>
    /// Indexed by _currentPhaseIndex: entry 0 is loaded on the first loop, and index 2 turns the
    /// fight melee-only with a projectile sword, so that behaviour needs at least three entries; an
    /// empty array fails on the first Decide.
    /// </summary>
    [SerializeField]
    private EmperorBossConfig[] phases;
    [Header("References")]
    [SerializeField]
    private Transform deathKingPosition;
    [SerializeField]
    private Transform talismanParticles;
    [SerializeField]
    private Flowchart flowchart;
    
    /// <summary>
    /// NaughtyAttributes shows these non-serialized fields read-only in the inspector.
    /// </summary>
    [ShowNonSerializedField] 
    private int _currentPhaseIndex;
    private EmperorBossConfig _currentPhase;
    [ShowNonSerializedField] 
    private State _currentState;
    [ShowNonSerializedField]
    private Attack _currentAttack;
    /// <summary>
    /// _skipIntro selects the short Spawn path; _continueIntro and _continueDeath are set once by
    /// the public Continue methods and never reset, releasing the WaitUntil in Spawn and Death.
    /// </summary>
    private bool _skipIntro;
    private bool _continueIntro;
    private bool _continueDeath;

    /// <summary>
    /// True only until the first Decide finishes, making NextPhase load phase 0 and NextState pick
    /// Spawn.
    /// </summary>
    private bool _firstLoop = true;
    /// <summary>
    /// Use count per regular attack enabled in the current phase; ChoseNextAttack draws from the
    /// lowest counts and ResetAttacksCounter rebuilds it on each phase change.
    /// </summary>
    private readonly Dictionary<Attack, int> _attacksCounter = new Dictionary<Attack, int>();
    /// <summary>
    /// False from a throw until the next recover; ChoseNextAttack reads it to force the transition
    /// attacks.
    /// </summary>
    private bool _haveSword = true;
    /// <summary>
    /// Set true by FaceLeft and false by FaceRight; while true, slash waves travel toward negative
    /// x and thrown swords target rightSwordDestination.
    /// </summary>
    private bool _faceToRight;
    /// <summary>
    /// Which wall the thrown sword is nailed in, set by SwordThrowWall and read by both recover
    /// attacks to choose facing.
    /// </summary>
    private bool _swordInLeftWall;
    /// <summary>
    /// Regular attacks chosen since the last state switch, compared with the phase's
    /// minAttacksToSwitchToMelee or minAttacksToSwitchToSword.
    /// </summary>
    private int _switchStateCounter;

    /// <summary>
    /// The sword from SwordThrowProjectile; once destroyed, Unity's overloaded == null reports it
    /// as null, which ChoseNextAttack uses in phase index 2 to send the boss to recover.
    /// </summary>
    private BouncingMissileController _sword;

    /// <summary>
    /// Order matters: NextPhase revives health in earlier phases before NextState checks IsAlive,
    /// so only a death in the last phase reaches State.Death, and NextAttack reads the state just
    /// chosen.
    /// </summary>
    private void Decide()
    {
        NextPhase();
        NextState();
        NextAttack();
        _firstLoop = false;
    }

    /// <summary>
    /// Loads phase 0 on the first loop; afterwards it advances only when health is gone and a
    /// further phase exists. Initial, maximum, current and base health all get the difficulty's
    /// value, so each phase starts full.
    /// </summary>
    private void NextPhase()
    {
        if (_firstLoop)
        {
            _currentPhase = phases[0];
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
            // No counters exist yet, so every enabled attack starts at zero.
            ResetAttacksCounter();
            return;
        }
        
        // When the last phase's health runs out nothing changes here and NextState moves to Death.
        if (!health.IsAlive && _currentPhaseIndex < phases.Length - 1)
        {
            // Pre-increment moves the index before reading, e.g. index 0 loads phases[1].
            _currentPhase = phases[++_currentPhaseIndex];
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
            health.Revive();
            // Rebalances the counters against the new phase's enabledAttacks.
            ResetAttacksCounter();
        }
    }

    /// <summary>
    /// Returns at the first rule that applies; if none does, the state stays as it was.
    /// </summary>
    private void NextState()
    {
        if (_firstLoop)
        {
            _currentState = State.Spawn;
            return;
        }

        // Spawn always hands over to sword attacks, whatever the phase.
        if (_currentState == State.Spawn)
        {
            _currentState = State.SwordAttacks;
            return;
        }

        if (!health.IsAlive && _currentPhaseIndex >= phases.Length - 1)
        {
            _currentState = State.Death;
            return;
        }
        
        // Phase index 2 stays in melee; its throws and recovers come from ChoseNextAttack's _sword
        // checks instead of state switches.
        if (_currentPhaseIndex == 2)
        {
            _currentState = State.MeleeAttacks;
            return;
        }
        
        // different behavior (phases 1,2)
        if (_currentState == State.SwordAttacks)
        {
            // swordAttacks => meleeAttacks
            if (_switchStateCounter >= _currentPhase.minAttacksToSwitchToMelee)
            {
                // Example: with minAttacksToSwitchToMelee 3, three regular sword picks raise the
                // counter to 3 and the fourth Decide switches to melee and zeroes it.
                _switchStateCounter = 0;
                _currentState = State.MeleeAttacks;
                return;
            }
        }
        else if (_currentState == State.MeleeAttacks)
        {
            // meleeAttacks => swordAttacks
            if (_switchStateCounter >= _currentPhase.minAttacksToSwitchToSword)
            {
                _switchStateCounter = 0;
                _currentState = State.SwordAttacks;
                return;
            }
        }
    }

    /// <summary>
    /// Right after a state switch the previous attack still belongs to the other group, so the
    /// first pick is a transition and is not counted toward _switchStateCounter.
    /// </summary>
    private void NextAttack()
    {
        if (_currentState == State.Spawn || _currentState == State.Death) return;

        switch (_currentState)
        {
            case State.SwordAttacks:
            {
                // melee attacks to sword attacks
                if ((_currentAttack & MeleeAttacks) != 0)
                {
                    ChoseNextAttack(MeleeToSword);
                    return;
                }
                
                // chose sword attack
                ChoseNextAttack(SwordAttacks);
                // Counts even when ChoseNextAttack substituted a recover because the boss had no
                // sword.
                _switchStateCounter++;
                break;
            }
            case State.MeleeAttacks:
            {
                // sword attacks to melee attacks
                if ((_currentAttack & SwordAttacks) != 0)
                {
                    ChoseNextAttack(SwordToMelee);
                    return;
                }

                // chose melee attack
                ChoseNextAttack(MeleeAttacks);
                // Likewise counts even when a throw was substituted because the boss still held
                // the sword.
                _switchStateCounter++;
                break;
            }
        }
    }
    
    /// <summary>
    /// Transition rules come first and override the requested group: a recover whenever the sword
    /// must come back, a throw whenever the boss holds the sword but should fight in melee, with
    /// phase index 2 throwing the projectile and earlier phases the wall throw. Otherwise it picks
    /// a least-used enabled attack of the group other than the current one.
    /// </summary>
    private void ChoseNextAttack(Attack attacksGroup)
    {
        // chose melee to sword attack
        if ((attacksGroup & MeleeToSword) != 0 || (!_haveSword && (attacksGroup & Attack.SwordSlash) != 0) || 
            (_currentPhaseIndex == 2 && !_haveSword && _sword == null))
        {
            // Either recover variant with equal odds; _haveSword is set here, before the recover
            // coroutine has run.
            _currentAttack = UnityEngine.Random.value < 0.5f ? Attack.SwordRecoverNormal : Attack.SwordRecoverAttack;
            _haveSword = true;
            return;
        }
        // chose sword to melee attack
        if ((attacksGroup & SwordToMelee) != 0 || (_haveSword && (attacksGroup & MeleeAttacks) != 0) || 
            (_currentPhaseIndex == 2 && _haveSword && _sword == null))
        {
            _currentAttack = _currentPhaseIndex < 2 ? Attack.SwordThrowWall : Attack.SwordThrowProjectile;
            _haveSword = false;
            return;
        }
        
        // Requires at least one enabled attack of the group in _attacksCounter, as LINQ Min throws
        // on an empty sequence.
        int minCounter = _attacksCounter.Where(p => (p.Key & attacksGroup) != 0).Min(p => p.Value);
        
        // Example: counts Slash 2, Vertical 2 with current Slash give min 2; only Vertical
        // qualifies and rises to 3. With Slash 1, Vertical 2 and current Slash, nothing qualifies.
        Attack[] attacksWithMinCounter = _attacksCounter
            .Where(p => p.Key != _currentAttack && (p.Key & attacksGroup) != 0 && p.Value <= minCounter)
            .Select(pair => pair.Key).ToArray();
        
        // The current attack then stays selected and Loop runs it again, with no counter change.
        if (attacksWithMinCounter.Length == 0) return;

        Attack chosenAttack = attacksWithMinCounter[UnityEngine.Random.Range(0, attacksWithMinCounter.Length)];
        _attacksCounter[chosenAttack]++;
        _currentAttack = chosenAttack;
    }

    /// <summary>
    /// New and kept entries start at the old minimum rather than zero. Example: old counts Slash 4,
    /// VerticalFinger 2 and a new phase enabling Slash and HorizontalKick give minValue 2, both set
    /// to 2, and VerticalFinger removed.
    /// </summary>
    private void ResetAttacksCounter()
    {
        int minValue = _attacksCounter.Count > 0 ? _attacksCounter.Min(pair => pair.Value) : 0;
        // Enum.GetValues yields each named Attack; transition attacks are skipped so they are
        // never counted or drawn by the least-used rule.
        foreach (Attack attack in Enum.GetValues(typeof(Attack)))
        {
            if ((attack & (Attack.SwordThrowWall | Attack.SwordThrowProjectile)) != 0 ||
                (attack & (Attack.SwordRecoverNormal | Attack.SwordRecoverAttack)) != 0) continue;
            
            if ((attack & _currentPhase.enabledAttacks) != 0)
            {
                _attacksCounter[attack] = minValue;
            }
            else if (_attacksCounter.ContainsKey(attack))
            {
                _attacksCounter.Remove(attack);
            }
        }
    }

    /// <summary>
    /// Restores saved progress: a finished intro disables the collider on the flowchart's parent
    /// and sends the boss to idle, and a saved EmperorDead flag puts it straight into the dead
    /// pose.
    /// </summary>
    protected override void Start() {
        base.Start();
        if (ESAsync.KeyExists("IntroEmperorDone"))
        {
            flowchart.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
            characterAnimator.SetTrigger(AnimatorStartIdle);
        }
        if (ESAsync.Load("EmperorDead", false))
        {
            AlreadyDead();
        }
    }

    /// <summary>
    /// One Decide and one fully awaited attack coroutine per pass, with 0.05 s between passes. The
    /// condition is checked after the pass, so Death runs to completion before the loop ends;
    /// disabling the component ends it after the current pass.
    /// </summary>
    private IEnumerator Loop()
    {
        do
        {
            Decide();

            switch (_currentState)
            {
                case State.Spawn:
                    yield return Spawn();
                    break;
                case State.SwordAttacks:
                case State.MeleeAttacks:
                    switch (_currentAttack)
                    {
                        case Attack.SwordSlash:
                            yield return SwordSlash();
                            break;
                        case Attack.SwordVerticalAttack:
                            yield return SwordVerticalAttack();
                            break;
                        case Attack.SwordThrowWall:
                            yield return SwordThrowWall();
                            break;
                        case Attack.SwordThrowProjectile:
                            yield return SwordThrowProjectile();
                            break;
                        case Attack.SwordRecoverNormal:
                            yield return SwordRecoverNormal();
                            break;
                        case Attack.SwordRecoverAttack:
                            yield return SwordRecoverAttack();
                            break;
                        case Attack.MeleeVerticalFinger:
                            yield return MeleeVerticalFinger();
                            break;
                        case Attack.MeleeHorizontalFinger:
                            yield return MeleeHorizontalFinger();
                            break;
                        case Attack.MeleeVerticalKick:
                            yield return MeleeVerticalKick();
                            break;
                        case Attack.MeleeHorizontalKick:
                            yield return MeleeHorizontalKick();
                            break;
                        // Covers _currentAttack still being 0, which happens if no attack could be
                        // chosen yet.
                        default:
                            yield return null;
                            break;
                    }
                    break;
                case State.Death:
                    yield return Death();
                    break;
                default:
                    yield return null;
                    break;
            }
            
            yield return new WaitForSeconds(0.05f);
        } while(isActiveAndEnabled && _currentState != State.Death);
    }

    /// <summary>
    /// Locks the arena for the fight through LevelManager and the stored entry point; Death
    /// restores the two level flags. Both paths run the AfterTransformation block and wait for
    /// ContinueIntro, but the full intro first holds status -1 for 12 s, while the skip path
    /// freezes the king and waits 3.2 s.
    /// </summary>
    private IEnumerator Spawn()
    {
        characterAnimator.SetBool(AnimatorBattle, true);
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        GameManager.Instance.StorePointsOfEntry(SceneManager.GetActiveScene().name, 0, Character.FacingDirections.Right);
        if (!_skipIntro)
        {
            characterAnimator.SetInteger(AnimatorStatus, -1);
            yield return new WaitForSeconds(10.5f);
            yield return new WaitForSeconds(1.5f);
        
            flowchart.ExecuteBlock("AfterTransformation");
            CloseDoors();
            // Blocks here until ContinueIntro is called.
            yield return new WaitUntil(() => _continueIntro);
        }
        else
        {
            CloseDoors();
            FreezeKingScript.FreezeKingStatic();
            yield return new WaitForSeconds(3.2f);
            flowchart.ExecuteBlock("AfterTransformation");
            yield return new WaitUntil(() => _continueIntro);
        }
        // Status 0 is the value every attack coroutine sets back when it finishes.
        characterAnimator.SetInteger(AnimatorStatus, 0);
        yield return new WaitForSeconds(0.208f);
    }

    /// <summary>
    /// Repeats for a random number of slashes: move beside the king, telegraph, play one of three
    /// slash animations with fixed timings, optionally fire a wave. Status 4 is held for the whole
    /// sequence.
    /// </summary>
    private IEnumerator SwordSlash()
    {
        SwordSlashConfig config = _currentPhase.swordSlashConfig;
        // Float Range then rounding: with slashesAmount (2,4), rolls from 2.5 to 3.5 give 3, so 3
        // is twice as likely as 2 or 4.
        int slashesAmount = Mathf.RoundToInt(UnityEngine.Random.Range(config.slashesAmount.x, config.slashesAmount.y));
        
        characterAnimator.SetInteger(AnimatorStatus, 4);
        int[] slashes = {0, 1, 2};
        int lastSlash = -1;
        for (int i = 0; i < slashesAmount; i++)
        {
            // The first slash waits timeBeforeFirstSlash, later ones timeBetweenSlashes.
            yield return new WaitForSeconds(i == 0 ? config.timeBeforeFirstSlash : config.timeBetweenSlashes);
            
            // Random side of the king; GetHorizontalBossPosition switches sides when the chosen
            // one crosses the arena limits.
            transform.position = GetHorizontalBossPosition(UnityEngine.Random.value < 0.5f, config.minPossiblePosition.position, 
                config.maxPossiblePosition.position, config.distanceFromKing);
            FacePlayer();
            config.clueFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(config.clueDuration);

            // The filter removes lastSlash, so two consecutive slashes never use the same
            // animation; lastSlash starts at -1, so the first draw is from all three.
            int slash = slashes.Where(s => s != lastSlash).ToArray().RandomElement();
            lastSlash = slash;

            // slashDuration runs until the hit, disappearTime until the disappear feedback, and
            // endTime until the next iteration.
            float slashDuration = 0;
            float disappearTime = 0;
            float endTime = 0;

            switch (slash)
            {
                case 0:
                    characterAnimator.SetTrigger(AnimatorSlash1);
                    slashDuration = 0.458f;
                    disappearTime = 0.209f;
                    endTime = 0.208f;
                    config.appearFeedbacks0?.PlayFeedbacks();
                    break;
                case 1:
                    characterAnimator.SetTrigger(AnimatorSlash2);
                    slashDuration = 0.292f;
                    disappearTime = 0.208f;
                    endTime = 0.167f;
                    config.appearFeedbacks1?.PlayFeedbacks();
                    break;
                case 2:
                    characterAnimator.SetTrigger(AnimatorSlash3);
                    slashDuration = 0.208f;
                    disappearTime = 0.167f;
                    endTime = 0.208f;
                    config.appearFeedbacks2?.PlayFeedbacks();
                    break;
            }
            
            yield return new WaitForSeconds(slashDuration);
            
            if (config.enableSlashWave)
            {
                // Started as its own coroutine so the wave keeps moving while the slash sequence
                // continues.
                StartCoroutine(InstantiateSlashWave(config));
            }

            config.slashFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(disappearTime);
            
            config.disappearFeedbacks?.PlayFeedbacks();
            yield return new WaitForSeconds(endTime);
        }
        
        characterAnimator.SetInteger(AnimatorStatus, 0);
    }

    /// <summary>
    /// Moves the wave along x in two legs at slashWaveSpeed: first for slashWaveTimeAlive seconds,
    /// then, after triggering Destroy on its animator, 0.34 s worth of distance more, and destroys
    /// it 1 s later. Example: start x 0, speed 10, time alive 1.5, _faceToRight false: x 15 after
    /// 1.5 s, then x 18.4.
    /// </summary>
    private IEnumerator InstantiateSlashWave(SwordSlashConfig config)
    {
        Vector3 instantiatePos = config.waveInstantiatePoint.position;
        // Rotated 180° about z when _faceToRight is true, matching travel toward negative x.
        Quaternion orientation = _faceToRight ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.identity;
        Animator wave = Instantiate(config.slashWavePrefab, instantiatePos, orientation);
        
        float endDestinationX = config.waveInstantiatePoint.position.x + (_faceToRight ? -1 : 1) * config.slashWaveSpeed * 
            config.slashWaveTimeAlive;
        float endDestinationX2 = endDestinationX + (_faceToRight ? -1 : 1) * config.slashWaveSpeed * 0.34f;

        // SetSpeedBased makes DOTween read the second argument as units per second rather than a
        // duration.
        Tweener move = wave.transform.DOMoveX(endDestinationX, config.slashWaveSpeed).SetEase(Ease.Linear)
            .SetSpeedBased();
        
        yield return move.WaitForCompletion();
        
        wave.SetTrigger(AnimatorSlashDestroy);
        
        move = wave.transform.DOMoveX(endDestinationX2, config.slashWaveSpeed).SetEase(Ease.Linear).SetSpeedBased();
        
        yield return move.WaitForCompletion();

        yield return new WaitForSeconds(1f);
        Destroy(wave.gameObject);
    }
    /// <summary>
    /// Fixed-time sequence at (0,5,0): status 3 is held while the feedbacks fire at set offsets,
    /// taking 5.761 s plus timeBeforeAppear, clueDuration and timeBeforeDisappear.
    /// </summary>
    private IEnumerator SwordVerticalAttack()
    {
        SwordVerticalAttackConfig config = _currentPhase.swordVerticalAttackConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        // localPosition, so the spot is relative to the boss's parent; throws, recovers, Death and
        // AlreadyDead use the same one.
        transform.localPosition = new Vector3(0, 5, 0);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetInteger(AnimatorStatus, 3);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1f);

        config.swordStartMoveFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);

        config.swordImpactWallFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1f);

        config.bossGetSwordFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.916f);
        
        config.bossAttackFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.167f);
        
        config.swordImpactFloorFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.761f + config.timeBeforeDisappear);
        
        characterAnimator.SetInteger(AnimatorStatus, 0);
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.667f);
    }

    /// <summary>
    /// The coroutine does not wait for the tween: its OnComplete destroys the flying copy, sets
    /// SwordNailed and plays the impact, possibly after this coroutine has returned. The wall side
    /// and the nailed sword's mirroring come from the facing so the recover attacks can read them
    /// later.
    /// </summary>
    private IEnumerator SwordThrowWall()
    {
        SwordTrowWallConfig config = _currentPhase.swordTrowWallConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.localPosition = new Vector3(0, 5, 0);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        // _faceToRight false sends the sword to leftSwordDestination and records the left wall.
        _swordInLeftWall = !_faceToRight;
        config.nailedSword.localScale = _swordInLeftWall ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
        characterAnimator.SetTrigger(AnimatorThrowSword);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.083f);

        GameObject sword = Instantiate(config.swordProjectilePrefab, config.swordOrigin.position, Quaternion.identity);
        // The flying copy is mirrored opposite to nailedSword.
        sword.transform.localScale = _swordInLeftWall ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        Transform destination = _faceToRight ? config.rightSwordDestination : config.leftSwordDestination;
        
        sword.transform.DOMove(destination.position, config.swordMoveSpeed).SetSpeedBased().SetEase(config.swordMoveEase)
            .OnComplete(() =>
        {
            Destroy(sword);
            characterAnimator.SetBool(AnimatorSwordNailed, true);
            config.swordImpactWallFeedbacks?.PlayFeedbacks();
        });
        
        config.swordStartMoveFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);
    }
    
    /// <summary>
    /// Unlike the wall throw, the sword is kept in _sword and only given a normalized direction;
    /// while it exists, ChoseNextAttack keeps drawing regular melee attacks in phase index 2.
    /// </summary>
    private IEnumerator SwordThrowProjectile()
    {
        SwordThrowProjectileConfig config = _currentPhase.swordThrowProjectileConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.localPosition = new Vector3(0, 5, 0);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetTrigger(AnimatorThrowSword);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(1.083f);

        _sword = Instantiate(config.swordProjectilePrefab, config.swordOrigin.position, Quaternion.identity);
        Transform destination = _faceToRight ? config.rightSwordDestination : config.leftSwordDestination;
        
        _sword.MoveDirection = (destination.position - config.swordOrigin.position).normalized;
        
        config.swordStartMoveFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);
    }
    
    /// <summary>
    /// Facing comes from _swordInLeftWall, not the player. After status 1, the nailed sword is
    /// tweened to swordDestination while turning toward 90°, then restored.
    /// </summary>
    private IEnumerator SwordRecoverNormal()
    {
        SwordRecoverNormalConfig config = _currentPhase.swordRecoverNormalConfig;
        
        transform.localPosition = new Vector3(0, 5, 0);
        if (_swordInLeftWall)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }
        yield return new WaitForSeconds(config.timeBeforeAppear);
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetInteger(AnimatorStatus, 1);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.333f + config.timeBeforeSwordMove);

        Vector3 initialSwordPosition = config.swordNailed.position;
        Vector3 initialSwordLocalPosition = config.swordNailed.localPosition;
        Quaternion initialSwordRotation = config.swordNailed.localRotation;
        Quaternion finalSwordRotation = Quaternion.AngleAxis(90, Vector3.forward);
        
        Tweener moveSword = config.swordNailed.DOMove(config.swordDestination.position, config.swordMoveSpeed)
            .SetSpeedBased().SetEase(config.swordMoveEase);
        
        moveSword.OnUpdate(() =>
        {
            // Rotation follows horizontal progress: InverseLerp gives 0 at the start x and 1 at
            // the destination, clamped between; e.g. start x -8, destination 0, current -4 gives t
            // 0.5, a 45° turn from an unrotated start.
            float t = Mathf.InverseLerp(initialSwordPosition.x, config.swordDestination.position.x, 
                config.swordNailed.position.x);
            
            config.swordNailed.localRotation = Quaternion.Lerp(initialSwordRotation, finalSwordRotation, t);
        });
        
        config.swordStartMoveFeedbacks?.PlayFeedbacks();
        
        yield return moveSword.WaitForCompletion();

        characterAnimator.SetInteger(AnimatorStatus, 0);
        characterAnimator.SetBool(AnimatorSwordNailed, false);
        config.bossGetSwordFeedbacks?.PlayFeedbacks();
        
        // One frame after clearing SwordNailed, the nailed sword is snapped back to its saved
        // local position and rotation, so the next throw and recover start from that pose.
        yield return null;
        config.swordNailed.localPosition = initialSwordLocalPosition;
        config.swordNailed.localRotation = initialSwordRotation;
        yield return new WaitForSeconds(0.083f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f);
    }
    
    /// <summary>
    /// Same facing rule as SwordRecoverNormal, but no tween: after status 2 and timeBeforeSlash,
    /// status returns to 0 and SwordNailed is cleared, followed by a slash and an optional wave.
    /// </summary>
    private IEnumerator SwordRecoverAttack()
    {
        SwordRecoverAttackConfig config = _currentPhase.swordRecoverAttackConfig;
        
        transform.localPosition = new Vector3(0, 5, 0);
        if (_swordInLeftWall)
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }
        yield return new WaitForSeconds(config.timeBeforeAppear);
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetInteger(AnimatorStatus, 2);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.25f + config.timeBeforeSlash);

        characterAnimator.SetInteger(AnimatorStatus, 0);
        characterAnimator.SetBool(AnimatorSwordNailed, false);

        if (config.enableSlashWave)
        {
            StartCoroutine(Instantiate2HSlashWave(config));
        }
        config.slashFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.333f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Same two-leg motion as InstantiateSlashWave, reading prefab, spawn point, speed and lifetime
    /// from the recover-attack config.
    /// </summary>
    private IEnumerator Instantiate2HSlashWave(SwordRecoverAttackConfig config)
    {
        Vector3 instantiatePos = config.waveInstantiatePoint.position;
        Quaternion orientation = _faceToRight ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.identity;
        Animator wave = Instantiate(config.slashWavePrefab, instantiatePos, orientation);
        
        float endDestinationX = config.waveInstantiatePoint.position.x + (_faceToRight ? -1 : 1) * config.slashWaveSpeed * 
            config.slashWaveTimeAlive;
        float endDestinationX2 = endDestinationX + (_faceToRight ? -1 : 1) * config.slashWaveSpeed * 0.34f;

        Tweener move = wave.transform.DOMoveX(endDestinationX, config.slashWaveSpeed).SetEase(Ease.Linear)
            .SetSpeedBased();
        
        yield return move.WaitForCompletion();
        
        wave.SetTrigger(AnimatorSlashDestroy);
        
        move = wave.transform.DOMoveX(endDestinationX2, config.slashWaveSpeed).SetEase(Ease.Linear).SetSpeedBased();
        
        yield return move.WaitForCompletion();

        yield return new WaitForSeconds(1f);
        Destroy(wave.gameObject);
    }

    /// <summary>
    /// Positions above the king, capped at maxPossiblePosition's y, turns the boss upside down with
    /// a -180° z rotation, and spawns an impact wave rotated -90°.
    /// </summary>
    private IEnumerator MeleeVerticalFinger()
    {
        MeleeVerticalFingerConfig config = _currentPhase.meleeVerticalFingerConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.position = GetVerticalBossPosition(config.maxPossiblePosition.position.y, config.distanceFromKing);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        transform.rotation = Quaternion.AngleAxis(-180, Vector3.forward);
        
        characterAnimator.SetTrigger(AnimatorVerticalFinger);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.458f);

        Instantiate(config.impactWavePrefab, config.impactInstantiatePoint.position, Quaternion.AngleAxis(-90, Vector3.forward));
        config.attackFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.055f);
        
        // Speed 0 freezes the pose for timeAfterAttack; it has to go back to 1, or later attacks
        // would not animate.
        characterAnimator.speed = 0;
        yield return new WaitForSeconds(config.timeAfterAttack);
        
        characterAnimator.speed = 1;
        yield return new WaitForSeconds(0.112f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.125f);
        
        // Rotation is reset only here; the other attacks never set rotation and rely on this to
        // start upright.
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Horizontal counterpart: random side of the king as in SwordSlash, wave rotated by facing,
    /// same speed-0 pause.
    /// </summary>
    private IEnumerator MeleeHorizontalFinger()
    {
        MeleeHorizontalFingerConfig config = _currentPhase.meleeHorizontalFingerConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.position = GetHorizontalBossPosition(UnityEngine.Random.value < 0.5f, config.minPossiblePosition.position, 
            config.maxPossiblePosition.position, config.distanceFromKing);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetTrigger(AnimatorHorizontalFinger);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.458f);

        Quaternion orientation = _faceToRight ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.identity;
        Instantiate(config.impactWavePrefab, config.impactInstantiatePoint.position, orientation);
        config.attackFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.055f);
        
        characterAnimator.speed = 0;
        yield return new WaitForSeconds(config.timeAfterAttack);
        
        characterAnimator.speed = 1;
        yield return new WaitForSeconds(0.112f);

        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.125f);
    }
    
    /// <summary>
    /// Like MeleeVerticalFinger without the upside-down rotation, with longer wind-up (0.541 s) and
    /// recovery (0.925 s) waits.
    /// </summary>
    private IEnumerator MeleeVerticalKick()
    {
        MeleeVerticalKickConfig config = _currentPhase.meleeVerticalKickConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.position = GetVerticalBossPosition(config.maxPossiblePosition.position.y, config.distanceFromKing);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetTrigger(AnimatorVerticalKick);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.541f);

        Instantiate(config.impactWavePrefab, config.impactInstantiatePoint.position, Quaternion.AngleAxis(-90, Vector3.forward));
        config.attackFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.055f);
        
        characterAnimator.speed = 0;
        yield return new WaitForSeconds(config.timeAfterAttack);
        
        characterAnimator.speed = 1;
        yield return new WaitForSeconds(0.925f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.126f);
    }

    /// <summary>
    /// Horizontal kick: random side of the king, wave rotated by facing, 0.55 s wind-up and 0.925 s
    /// recovery around the pause.
    /// </summary>
    private IEnumerator MeleeHorizontalKick()
    {
        MeleeHorizontalKickConfig config = _currentPhase.meleeHorizontalKickConfig;
        yield return new WaitForSeconds(config.timeBeforeAppear);

        transform.position = GetHorizontalBossPosition(UnityEngine.Random.value < 0.5f, config.minPossiblePosition.position, 
            config.maxPossiblePosition.position, config.distanceFromKing);
        FacePlayer();
        config.clueFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(config.clueDuration);

        characterAnimator.SetTrigger(AnimatorHorizontalKick);
        config.appearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.55f);

        Quaternion orientation = _faceToRight ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.identity;
        Instantiate(config.impactWavePrefab, config.impactInstantiatePoint.position, orientation);
        config.attackFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.05f);
        
        characterAnimator.speed = 0;
        yield return new WaitForSeconds(config.timeAfterAttack);
        
        characterAnimator.speed = 1;
        yield return new WaitForSeconds(0.925f);
        
        config.disappearFeedbacks?.PlayFeedbacks();
        yield return new WaitForSeconds(0.125f);
    }

    /// <summary>
    /// Saves the final facing for AlreadyDead, moves and freezes the king, runs the Death block,
    /// waits for ContinueDeath, then after the dead animation opens the doors, unfreezes the king
    /// and undoes the level flags Spawn set.
    /// </summary>
    private IEnumerator Death()
    {
        transform.localPosition = new Vector3(0, 5, 0);
        characterAnimator.SetBool(AnimatorBattle, false);
        characterAnimator.SetInteger(AnimatorStatus, 5);
        // Removes a projectile sword still present from phase index 2.
        if (_sword != null)
        {
            _sword.DestroyObject();
        }
        yield return new WaitForSeconds(0.083f);
        
        // The opposite test to FacePlayer: here the boss calls FaceRight when it is to the right
        // of the king.
        if (transform.position.x > KingVariables._theKing.transform.position.x)
        {
            FaceRight();
            ESAsync.Save("EmperorDeadFacingRight", true);
        }
        else
        {
            FaceLeft();
            ESAsync.Save("EmperorDeadFacingRight", false);
        }
        
        KingVariables._theKing.transform.position = deathKingPosition.position;
        FreezeKingScript.FreezeKingStatic();
        
        yield return new WaitForSeconds(2.917f);
        
        flowchart.ExecuteBlock("Death");
        yield return new WaitUntil(() => _continueDeath);
        
        characterAnimator.SetInteger(AnimatorStatus, -10);
        characterAnimator.SetTrigger(AnimatorStartDead);
        yield return new WaitForSeconds(13f);
        
        OpenDoors();
        yield return new WaitForSeconds(2f);
        FreezeKingScript.UnFreezeKingStatic();
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
    }
    
    /// <summary>
    /// Places the boss distanceFromKing to one side of the king, switching sides if the chosen one
    /// crosses min or max x; y is then clamped into the min and max y. Example: king x -4, distance
    /// 5, min x -6, leftSide true: -9 is below -6, so x becomes 1.
    /// </summary>
    private Vector3 GetHorizontalBossPosition(bool leftSide, Vector3 minPosition, Vector3 maxPosition, float distanceFromKing)
    {
        Vector3 position;
        if (leftSide)
        {
            position = KingVariables._theKing.transform.position - new Vector3(distanceFromKing, 0);
            if (position.x < minPosition.x)
            {
                position = KingVariables._theKing.transform.position + new Vector3(distanceFromKing, 0);
            }
        }
        else
        {
            position = KingVariables._theKing.transform.position + new Vector3(distanceFromKing, 0);
            if (position.x > maxPosition.x)
            {
                position = KingVariables._theKing.transform.position - new Vector3(distanceFromKing, 0);
            }
        }

        if (position.y < minPosition.y)
        {
            position.y = minPosition.y;
        }
        else if(position.y > maxPosition.y)
        {
            position.y = maxPosition.y;
        }
        
        return position;
    }
    
    /// <summary>
    /// Straight above the king, capped at maxYPosition; there is no lower bound and x stays the
    /// king's.
    /// </summary>
    private Vector3 GetVerticalBossPosition(float maxYPosition, float distanceFromKing)
    {
        Vector3 position = KingVariables._theKing.transform.position + new Vector3(0, distanceFromKing);

        if (position.y > maxYPosition)
        {
            position.y = maxYPosition;
        }
        
        return position;
    }

    /// <summary>
    /// Equal x falls through to FaceLeft.
    /// </summary>
    private void FacePlayer()
    {
        if (transform.position.x < KingVariables._theKing.transform.position.x)
        {
            FaceRight();
            return;
        }

        FaceLeft();
    }

    /// <summary>
    /// Mirrors the boss and talismanParticles to negative x scale, keeping the magnitude, and sets
    /// _faceToRight false; FaceLeft does the reverse.
    /// </summary>
    private void FaceRight()
    {
        Vector3 localScale = transform.localScale;
        localScale.x = -Mathf.Abs(localScale.x);
        transform.localScale = localScale;

        localScale = talismanParticles.localScale;
        localScale.x = -Mathf.Abs(localScale.x);
        talismanParticles.localScale = localScale;
        
        _faceToRight = false;
    }

    private void FaceLeft()
    {
        Vector3 localScale = transform.localScale;
        localScale.x = Mathf.Abs(localScale.x);
        transform.localScale = localScale;

        localScale = talismanParticles.localScale;
        localScale.x = Mathf.Abs(localScale.x);
        talismanParticles.localScale = localScale;
        
        _faceToRight = true;
    }

    /// <summary>
    /// Each call starts its own Loop coroutine; two running loops would share all the fields above.
    /// </summary>
    public void StartBoss()
    {
        StartCoroutine(Loop());
    }
    
    /// <summary>
    /// The flag is set before Loop starts because Spawn reads it.
    /// </summary>
    public void StartBossSkipIntro()
    {
        _skipIntro = true;
        StartCoroutine(Loop());
    }

    public void ContinueIntro()
    {
        _continueIntro = true;
    }

    public void ContinueDeath()
    {
        _continueDeath = true;
    }

    public void OpenDoors()
    {
        characterAnimator.SetBool(AnimatorDoorsOpen, true);
    }

    public void CloseDoors()
    {
        characterAnimator.SetBool(AnimatorDoorsOpen, false);
    }

    /// <summary>
    /// Sets _skipIntro so a later StartBoss takes the short Spawn path.
    /// </summary>
    public void AlreadyTalked()
    {
        characterAnimator.SetTrigger(AnimatorStartIdle);
        _skipIntro = true;
    }

    /// <summary>
    /// Reproduces the end of Death without playing it: the (0,5,0) spot, the facing Death saved,
    /// and the Dead bool.
    /// </summary>
    public void AlreadyDead()
    {
        transform.localPosition = new Vector3(0, 5, 0);
        if (ESAsync.Load("EmperorDeadFacingRight", true))
        {
            FaceRight();
        }
        else
        {
            FaceLeft();
        }
        characterAnimator.SetBool(AnimatorDead, true);
    }
}
