/*
 * Runs a worm boss fight as a chain of coroutines in which each state starts the next. Spawn leads
 * to Crawl with repeated bites, then to HardAttack. HardAttack returns to Crawl if the worm is not
 * hit, goes to Minions and a new round if it is hit with rounds left, and otherwise goes to Dead.
 * Hits reach this chain only through the _hurt and _hitsCount values that OnHit sets. Update
 * separately watches for the king's death and tears the boss down a few seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using CorgiAchievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

public class WormBossController : MonoBehaviour
{
    /// <summary>
    /// Values set here: 1 crawl, 2 bite, 3 hard attack, 4 and 5 minions, 6 death.
    /// </summary>
    private static readonly int AnimatorStatus = Animator.StringToHash("status");

    /// <summary>
    /// The count sets health at 1000 per entry and the number of hits needed to win. With 3
    /// entries, the first and second hits load entries 1 and 2, and the third hit leads to Dead.
    /// </summary>
    [ReorderableList]
    [SerializeField] private List<WormBossConfig> roundsConfig = new List<WormBossConfig>();

    [SerializeField] private GameObject deathPrefab;
    [SerializeField] private MMFeedbacks openDoorFeedbacks;
    [SerializeField] private Transform deathPrefabSpawn;
    [SerializeField] private Transform endBossPosition;
    [SerializeField] private GameObject tongueItem;
    [SerializeField] private GameObject darkShieldItem;

    private Animator _animator;
    private Health _health;

    private WormBossConfig _currentConfig;
    private int _nextIndex;
    /// <summary>
    /// Bites per crawl phase before the hard attack; rolled again in NextConfig.
    /// </summary>
    private int _maxAttacks;
    /// <summary>
    /// Seconds that must pass after _lastAttackTime before CanAttack allows a bite.
    /// </summary>
    private float _biteCoolDown;

    enum State
    {
        Spawn,
        Crawl,
        Attack,
        HardAttack,
        Minions,
        Dead,
    }

    [ShowNonSerializedField] private State _currentState = State.Spawn;
    private float _lastAttackTime = 0;
    private float _idleTime = 0;

    /// <summary>
    /// Set by OnHit and cleared only when a hit moves the fight to the next round.
    /// </summary>
    private bool _hurt = false;
    private int _hitsCount = 0;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _health = GetComponent<Health>();
    }
    
    /// <summary>
    /// Keeps the king-death reset from starting more than once.
    /// </summary>
    private bool _reset = true;
    
    GameObject FB_KingisDead;
    private void Update()
    {
        // The feedback object is looked up by tag at this moment, and the feedback call is skipped
        // if no object has that tag.
        if (CharacterStates.CharacterConditions.Dead == KingVariables._Character.ConditionState.CurrentState &&
            KingVariables._Character.TotalDie && _reset)
        {
            FB_KingisDead = GameObject.FindGameObjectWithTag("ResetBossFB");
            FB_KingisDead?.GetComponent<EventOnKingDie>().PlayFeedback();
            StartCoroutine("ResetBattle");
            _reset = false;
        }
    }
    
    [SerializeField] private MMFeedbacks achievementFeedbacks;

    private void Start()
    {
        _health.OnHit += OnHit;

        // Health scales with the round count; for example, 3 rounds give 3000.
        _health.MaximumHealth = roundsConfig.Count * 1000;
        _health.CurrentHealth = roundsConfig.Count * 1000;
        
        // Must run before Spawn, which reads _currentConfig.spawnDuration.
        NextConfig();
        StartCoroutine(Spawn());
    }

    private IEnumerator ResetBattle()
    {
        yield return new WaitForSeconds(4f);
        // Only the current round's feedbacks are stopped before the boss is destroyed immediately.
        _currentConfig.spawnFeedbacks?.StopFeedbacks();
        _currentConfig.crawlFeedbacks?.StopFeedbacks();
        _currentConfig.startCrawlFeedbacks?.StopFeedbacks();
        _currentConfig.attackFeedbacks?.StopFeedbacks();
        _currentConfig.hardAttackFeedbacks?.StopFeedbacks();
        _currentConfig.hardAttackEndFeedbacks?.StopFeedbacks();
        _currentConfig.minionsFeedbacks?.StopFeedbacks();
        _currentConfig.deadFeedbacks?.StopFeedbacks();
        DestroyImmediate(gameObject);
    }

    private IEnumerator Spawn()
    {
        _currentState = State.Spawn;

        // These level flags are put back only at the end of Dead.
        LevelManager.Instance.ReloadLevelOnPlayerDeath = true;
        LevelManager.Instance.DarkPortalAllowed = false;
        GameManager.Instance.StorePointsOfEntry(
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
            3, 
            Character.FacingDirections.Right
            );
        // Stores nHearts times 30, with nHearts defaulting to 0 when missing; for example, 4
        // hearts give 120.
        ESAsync.Save("currentHealth", ESAsync.Load("nHearts", 0) * 30);
        
        yield return new WaitForSeconds(_currentConfig.spawnDuration);
        StartCoroutine(Crawl());
    }

    private IEnumerator Crawl()
    {
        _currentState = State.Crawl;
        // Restarting the timer makes the first bite wait a full cooldown from the start of the
        // crawl.
        _lastAttackTime = Time.time;

        _currentConfig.startCrawlFeedbacks?.PlayFeedbacks();
        _currentConfig.crawlFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorStatus, 1);
        yield return new WaitForSeconds(2.1f);

        // True sends the worm to the left limit first; each sweep then flips the direction.
        bool directionDecision = Random.value > 0.5f;

        int attacksCount = 0;
        // attacksCount never passes _maxAttacks, so this loop ends only through the yield break
        // into HardAttack. With _maxAttacks 2, the third CanAttack success starts the hard attack.
        while (attacksCount < _maxAttacks + 1)
        {
            Vector3 crawlTo = directionDecision ? _currentConfig.leftCrawlLimit.position : _currentConfig.rightCrawlLimit.position;
            // Keeps the worm's own height so it moves only sideways.
            crawlTo.y = transform.position.y;
            
            directionDecision = !directionDecision;

            // MoveTowards lands exactly on the target, so this loop ends when a sweep is done.
            while (!Mathf.Approximately(Vector3.Distance(transform.position, crawlTo), 0))
            {
                transform.position = Vector3.MoveTowards(transform.position, crawlTo, _currentConfig.crawlSpeed * Time.deltaTime);
                if (CanAttack())
                {
                    if (attacksCount < _maxAttacks)
                    {
                        _currentConfig.crawlFeedbacks?.StopFeedbacks();
                        // Waiting on Attack holds the crawl still until the bite finishes.
                        yield return StartCoroutine(Attack());
                        _currentConfig.crawlFeedbacks?.PlayFeedbacks();
                        
                        _currentState = State.Crawl;
                        _lastAttackTime = Time.time;
                        _biteCoolDown = Random.Range(_currentConfig.timeBeforeAttack.x, _currentConfig.timeBeforeAttack.y);
                        attacksCount++;
                    }
                    else
                    {
                        // Not awaited: HardAttack takes over and this coroutine ends.
                        StartCoroutine(HardAttack());
                        yield break;
                    }
                }

                yield return null;
            }
        }
    }

    private IEnumerator Attack()
    {
        _currentState = State.Attack;

        _currentConfig.startCrawlFeedbacks?.StopFeedbacks();
        _currentConfig.crawlFeedbacks?.StopFeedbacks();
        _currentConfig.attackFeedbacks?.PlayFeedbacks();
        // The attack feedback leads the bite animation by waitTimeBeforeBite seconds.
        yield return new WaitForSeconds(_currentConfig.waitTimeBeforeBite);

        _animator.SetInteger(AnimatorStatus, 2);
        _currentConfig.crawlFeedbacks?.PlayFeedbacks();

        yield return null;
        yield return AnimatorUtilities.SetIntAndWait(_animator, 0, AnimatorStatus, 1);
    }

    private IEnumerator HardAttack()
    {
        _currentState = State.HardAttack;

        _currentConfig.crawlFeedbacks?.StopFeedbacks();
        _currentConfig.hardAttackFeedbacks?.PlayFeedbacks();

        yield return new WaitForSeconds(_currentConfig.waitTimeBeforeAttack);

        yield return AnimatorUtilities.SetIntAndWait(_animator, 0, AnimatorStatus, 3);
        // Marks the start of the wait, which ends after hardAttackWaitTime seconds or on a hit.
        _idleTime = Time.time;
        yield return new WaitUntil(EndHardAttack);
        if (_hurt)
        {
            if (_hitsCount < roundsConfig.Count)
            {
                _hurt = false;
                // Loading the next round first means Minions uses the new round's settings.
                NextConfig();
                StartCoroutine(Minions());
            }
            else
            {
                StartCoroutine(Dead());
            }
        }
        else
        {
            _currentConfig.hardAttackEndFeedbacks?.PlayFeedbacks();
            StartCoroutine(Crawl());
        }
    }

    private IEnumerator Minions()
    {
        _currentState = State.Minions;

        // Timing example: maxMinions 3 and timeBetweenMinion 0.5 give 1 + 3 × 0.5 + 0.5 = 3
        // seconds before status 5.
        _currentConfig.minionsFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(AnimatorStatus, 4);
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(InstantiateMinions());
        yield return new WaitForSeconds(_currentConfig.timeBetweenMinion);

        _animator.SetInteger(AnimatorStatus, 5);
        yield return new WaitForSeconds(_currentConfig.minionsDuration); 
        
        StartCoroutine(Crawl());
    }

    private IEnumerator InstantiateMinions()
    {
        for (int i = 0; i < _currentConfig.maxMinions; i++)
        {
            yield return new WaitForSeconds(_currentConfig.timeBetweenMinion);

            // Picks a random point on the segment between the two instantiate limits.
            Vector3 spawnPosition = Vector3.Lerp(_currentConfig.leftInstantiateLimit.position,
                _currentConfig.rightInstantiateLimit.position, Random.value);

            WormBossEgg egg = Instantiate(_currentConfig.minionsPrefab, spawnPosition, Quaternion.identity);
            egg.LeftWormPathMaxPoint = _currentConfig.leftMinionCrawlLimit.position;
            egg.RightWormPathMaxPoint = _currentConfig.rightMinionCrawlLimit.position;
        }
    }

    private IEnumerator Dead()
    {
        _currentState = State.Dead;

        ESAsync.Save("AscensionCave16WormBoss", true);
        ProgressController.Progress.saveBossDefeated(6);
        achievementFeedbacks?.PlayFeedbacks();
        _currentConfig.deadFeedbacks?.PlayFeedbacks();

       
        // Every active WormEnemy in the scene is removed when the boss dies.
        foreach (var enemy in FindObjectsOfType<WormEnemy>())
        {
            Destroy(enemy.gameObject);
        }
        
        _animator.SetInteger(AnimatorStatus, 6);
        
        
        // timeToDestroy is split into halves, and the king is moved and frozen at the midpoint;
        // for example, 4 seconds gives 2 and 2.
        yield return new WaitForSeconds(_currentConfig.timeToDestroy / 2f);
        
        KingVariables._theKing.transform.position = endBossPosition.position;
        GetComponent<FreezeKingScript>().FreezeKing();
        
        yield return new WaitForSeconds(_currentConfig.timeToDestroy / 2f);
        
        _currentConfig.deadFeedbacks?.StopFeedbacks();
        openDoorFeedbacks?.PlayFeedbacks();
        // Every active MovingPlatform is sent back to path index 0.
        foreach (var platform in FindObjectsOfType<MovingPlatform>())
        {
            platform.GoToPathIndex(0);
        }
        GetComponent<FreezeKingScript>().UnFreezeKing();
        
        Instantiate(deathPrefab, deathPrefabSpawn.position, Quaternion.identity);
        
        // The reward items switch on one second before the boss object is destroyed.
        tongueItem.SetActive(true);
        darkShieldItem.SetActive(true);
        yield return new WaitForSeconds(1);
        
        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so the level flags are still restored.
        
        LevelManager.Instance.ReloadLevelOnPlayerDeath = false;
        LevelManager.Instance.DarkPortalAllowed = true;
    }



    private bool CanAttack()
    {
        // Converting to Vector2 drops z. The check is a box with half-sizes maxDistanceToAttackX
        // and maxDistanceToAttackY, strict on every side, matching the gizmo below.
        Vector2 distanceToKing = KingVariables._theKing.transform.position - transform.position;
        return Time.time - _lastAttackTime > _biteCoolDown &&
               Mathf.Abs(distanceToKing.x) < _currentConfig.maxDistanceToAttackX &&
               Mathf.Abs(distanceToKing.y) < _currentConfig.maxDistanceToAttackY;
    }

    private bool EndHardAttack()
    {
        // A hit ends the wait at once, even before the timer runs out.
        return Time.time - _idleTime > _currentConfig.hardAttackWaitTime || _hurt;
    }

    private void NextConfig()
    {
        _currentConfig = roundsConfig[_nextIndex++];
        // The cast truncates, so a range of (1, 4) mostly gives 1 to 3, with 4 only on an exact
        // top draw.
        _maxAttacks = (int)Random.Range(_currentConfig.maxAttacks.x, _currentConfig.maxAttacks.y);
        _biteCoolDown = Random.Range(_currentConfig.timeBeforeAttack.x, _currentConfig.timeBeforeAttack.y);
    }

    private void OnHit()
    {
        // Counts every hit in any state, so a hit during Crawl leaves _hurt set and the next hard
        // attack ends at once.
        _hurt = true;
        _hitsCount++;
    }

    private void OnDrawGizmos()
    {
        // _currentConfig stays null until Start runs, for example in the editor outside play mode.
        if (_currentConfig == null)
        {
            return;
        }
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(_currentConfig.maxDistanceToAttackX * 2, _currentConfig.maxDistanceToAttackY * 2));
    }

    /// <summary>
    /// Per-round settings edited inside the list; the Vector2 fields are min and max pairs passed
    /// to Random.Range.
    /// </summary>
    [System.Serializable]
    public class WormBossConfig
    {
        [Header("Spawn State Settings")] public float spawnDuration;
        public MMFeedbacks spawnFeedbacks;

        [Header("Crawl State Settings")] public float crawlSpeed;
        public Transform leftCrawlLimit;
        public Transform rightCrawlLimit;
        public MMFeedbacks crawlFeedbacks;
        public MMFeedbacks startCrawlFeedbacks;

        [Header("Bite State Settings")]
        [MinMaxSlider(0, 20)]
        [AllowNesting]
        public Vector2 maxAttacks;

        [MinMaxSlider(0, 20)]
        [AllowNesting]
        public Vector2 timeBeforeAttack;
        public float waitTimeBeforeBite;
        public float maxDistanceToAttackX;
        public float maxDistanceToAttackY;
        public MMFeedbacks attackFeedbacks;

        [Header("Hard Attack State Settings")] public float waitTimeBeforeAttack;
        public float hardAttackWaitTime;
        public MMFeedbacks hardAttackFeedbacks;
        public MMFeedbacks hardAttackEndFeedbacks;

        [Header("Minions State Settings")] public float minionsDuration;
        public int maxMinions;
        public float timeBetweenMinion;
        public WormBossEgg minionsPrefab;
        public Transform leftInstantiateLimit;
        public Transform rightInstantiateLimit;
        public Transform leftMinionCrawlLimit;
        public Transform rightMinionCrawlLimit;
        public MMFeedbacks minionsFeedbacks;

        [Header("Dead State Settings")] public float timeToDestroy;
        public MMFeedbacks deadFeedbacks;
    }
}
