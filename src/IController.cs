using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The base of the enemies' and bosses' controllers. It finds the enemy's Corgi parts as it wakes,
/// hands Health's hits, death and revival to its virtuals, and keeps PlayerInRange from the
/// detector's enter and exit (the detector also calls Action while it sees the King, NoAction while
/// it doesn't). A dead enemy is not destroyed: the controller goes on with it (its death, its revival).
/// </summary>
public abstract class IController : MonoBehaviour
{
    /// <summary>The object of the enemy's hurt box.</summary>
    [SerializeField] protected Transform codeTransform;

    /// <summary>The object of the enemy's visuals, turned to face its way.</summary>
    [SerializeField] protected GameObject enemyBody;

    protected Health health;
    protected Character character;
    protected Animator characterAnimator;
    protected CharacterHorizontalMovement characterHorizontalMovement;
    protected CorgiController corgiController;
    protected AIActionPatrolTelvitor aiActionPatrol;
    /// <summary>The way the enemy faces: right or left.</summary>
    protected Vector3 facingDirection = Vector3.right;

    /// <summary>True between the detector's enter and exit.</summary>
    public bool PlayerInRange { get; private set; }

    protected virtual void Awake()
    {
        health = GetComponent<Health>();
        character = GetComponent<Character>();
        characterAnimator = GetComponentInChildren<Animator>();
        characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
        corgiController = GetComponent<CorgiController>();
        aiActionPatrol = GetComponent<AIActionPatrolTelvitor>();
        health.DestroyOnDeath = false;
        health.OnHitDamage += OnEnemyHitDamage;
        health.OnDeath += OnEnemyDeath;
        health.OnRevive += OnEnemyRevive;
    }

    protected virtual void Start() { }

    protected virtual void Update()
    {
        facingDirection = character.IsFacingRight ? Vector3.right : Vector3.left;
    }

    /// <summary>Called by the detector on each frame it sees the King.</summary>
    public virtual void Action() { }

    /// <summary>Called by the detector on each frame it doesn't.</summary>
    public virtual void NoAction() { }

    public virtual void OnControllerEnter()
    {
        PlayerInRange = true;
    }

    public virtual void OnControllerExit()
    {
        PlayerInRange = false;
    }

    public virtual void LookAtPlayer() { }

    /// <summary>The enemy's optimizer switches it off while it is off screen, and on again.</summary>
    public virtual void OnOptimizerTurnOff() { }

    public virtual void OnOptimizerTurnOn() { }

    protected virtual void OnEnemyHitDamage(Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration) { }

    protected virtual void OnEnemyDeath() { }

    protected virtual void OnEnemyRevive() { }
}
