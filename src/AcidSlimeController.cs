/*
 * Drives a slime enemy that leaves a timed trail of crystal prefabs, can start on the ceiling and
 * drop to the floor once it loses contact, and explodes when its health falls to a threshold.
 * Update polls health and schedules one DropCrystal coroutine at a time through the _canDrop flag.
 * OnSlimeDeadCoroutine and the OnDeath handler share alreadyExploded so that whichever runs first
 * plays the explosion feedback. OnRevive resets the flags, brain, animator and speed for the next
 * life.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

public class AcidSlimeController : MonoBehaviour
{
    [SerializeField] private bool ceilingWalking;
    public Vector3 HoleDetectionOffsetIfCeilingWalking = new Vector3(0,0,0);
    [SerializeField] private Transform model;
    /// <summary>
    /// Added to a zone-scaled term and subtracted from maximum health in Update to give the health
    /// at which the slime explodes.
    /// </summary>
    [SerializeField] private float healthPointsToDie;
    [SerializeField] private float timeToExplode = 2f;
    private bool alreadyExploded = false;
    private static readonly int AnimatorExplosion = Animator.StringToHash("Explosion");

    [SerializeField] private Transform _crystalInstantiationPos;
    [Header("Crystal Trail")]
    [SerializeField] private bool haveTrail = true;
    [SerializeField] private GameObject _crystalTrail;
    [SerializeField] private GameObject _crystalTrailCeiling;
    [SerializeField] private GameObject _smokeSlime;
    private bool _canDrop = true;
    [SerializeField] private float timeBetweenDropCrystal;

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks stepsFeedbacks;
    [SerializeField] private MMFeedbacks deathFeedbacks;
    [SerializeField] private MMFeedbacks explosionFeedbacks;
    [SerializeField] private MMFeedbacks patrolFeedbacks;

    private CorgiController _corgiController;
    private AIActionPatrolTelvitor _aiActionPatrolTelvitor;
    private Character _character;
    private Health _health;
    /// <summary>
    /// Set once the slime has touched the ceiling; only after that can losing ceiling contact
    /// switch it to floor mode.
    /// </summary>
    private bool _canCheckFalling;
    private bool exploding;
    private float _randomFlip;
    private Animator _animator;
    private float _startSpeed;
    /// <summary>
    /// Explode threshold, computed lazily in Update; a value of zero or less means it has not been
    /// computed yet.
    /// </summary>
    private float _minHealth;

    private void Awake()
    {
        _corgiController = GetComponent<CorgiController>();
        _aiActionPatrolTelvitor = GetComponent<AIActionPatrolTelvitor>();
        _character = GetComponent<Character>();
        _health = GetComponent<Health>();
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        _animator.SetBool(AnimatorExplosion, false);
        if (model && _corgiController && ceilingWalking)
        {
            WalkOnCeil();
        }
        // The two directions are compared by their enum names; when they differ, the model is
        // mirrored on x so it faces the spawn direction.
        if (_character && !_character.InitialFacingDirection.ToString().Equals(_character.DirectionOnSpawn.ToString()))
        {
            var aux = model.localScale; aux.x *= -1; model.localScale = aux;
        }
        
        // Kept so OnRevive can undo the zero speed that OnSlimeDeadCoroutine sets.
        _startSpeed = GetComponent<CharacterHorizontalMovement>().MovementSpeed;
        _health.OnRevive += OnRevive;
        _health.OnDeath += OnDeath;
    }

    private void OnRevive()
    {
        // Cancels a pending explosion or drop from the previous life; setting _canDrop true lets
        // the next Update schedule drops again.
        StopAllCoroutines();
        exploding = false;
        _canDrop = true;
        GetComponent<AIBrain>().BrainActive = true;
        _animator.enabled = true;
        _animator.SetBool(AnimatorExplosion, false);
        GetComponent<CharacterHorizontalMovement>().MovementSpeed = _startSpeed;
        alreadyExploded = false;
    }
    
    private void OnDeath()
    {
        patrolFeedbacks?.StopFeedbacks();
        // OnSlimeDeadCoroutine sets the same flag, so the explosion feedback plays only once per
        // life whichever path comes first.
        if (!alreadyExploded)
        {
            alreadyExploded = true;
            deathFeedbacks.StopFeedbacks();
            explosionFeedbacks.PlayFeedbacks();
        }
    }

    private void WalkOnCeil()
    {
        _aiActionPatrolTelvitor.HoleDetectionOffset = HoleDetectionOffsetIfCeilingWalking;
        // Positive gravity pulls the controller toward the ceiling, and the negative y scale hangs
        // the model upside down.
        _corgiController.Parameters.Gravity = Mathf.Abs(_corgiController.Parameters.Gravity);
        var aux = model.localScale; aux.y = -Mathf.Abs(aux.y);
        model.localScale = aux;

        // Example: a crystal point at y -1.5 becomes 3.5, and WalkOnFloor maps 3.5 back to -(|3.5
        // - 2|) = -1.5; the smoke point uses the same scheme with an offset of 1.
        Vector3 temp = _crystalInstantiationPos.localPosition; temp.y = Mathf.Abs(temp.y); temp.y += 2;
        _crystalInstantiationPos.localPosition = temp;

        Vector3 temp2 = _smokeSlime.transform.localPosition; temp2.y = Mathf.Abs(temp2.y); temp2.y += 1;
        _smokeSlime.transform.localPosition = temp2;
    }

    private void WalkOnFloor()
    {
        _aiActionPatrolTelvitor.HoleDetectionOffset = Vector3.zero;
        _corgiController.Parameters.Gravity = -Mathf.Abs(_corgiController.Parameters.Gravity);
        var aux = model.localScale; aux.y = Mathf.Abs(aux.y);
        model.localScale = aux;

        Vector3 temp = _crystalInstantiationPos.localPosition; temp.y = -Mathf.Abs(temp.y - 2);
        _crystalInstantiationPos.localPosition = temp;

        Vector3 temp2 = _smokeSlime.transform.localPosition; temp2.y = -Mathf.Abs(temp2.y - 1);
        _smokeSlime.transform.localPosition = temp2;
    }
    
    
    void Update()
    {
        // The flag is cleared further down every frame and set again only when DropCrystal
        // finishes its wait, so at most one drop coroutine is pending.
        if (_canDrop) StartCoroutine(DropCrystal());
        if (_minHealth <= 0f)
        {
            // Example: MaximumHealth 100, healthPointsToDie 20, zoneLevel 3 and mobsLifeModifier 0
            // give 100 - (20 + 9) = 71. A result of zero or less is recomputed on every frame.
            _minHealth = _health.MaximumHealth - (healthPointsToDie + Mathf.Pow(GameManager.Instance.CurrentSceneConfig.zoneLevel, 2f + GameManager.Instance.mobsLifeModifier));
        }
        // This check runs every frame, so the coroutine is started again on each frame below the
        // threshold; the exploding guard inside makes those extra starts return at once.
        if (_health && _health.CurrentHealth <= _minHealth)
        {
            _canDrop = false;
            StartCoroutine(OnSlimeDeadCoroutine());
        }
        if(!_health) StopAllCoroutines();
        _canDrop = false;
        
        CheckFalling();
    }

    private void CheckFalling()
    {
        if (!ceilingWalking) return;
        // The slime must first touch the ceiling, so one that is not yet in contact on its first
        // frames is not switched to floor mode at once.
        if (!_canCheckFalling && _corgiController.State.IsCollidingAbove) _canCheckFalling = true;
        if (_canCheckFalling && !_corgiController.State.IsCollidingAbove)
        {
            // Clearing ceilingWalking makes the switch one-way and makes later drops use the floor
            // trail prefab.
            ceilingWalking = false;
            WalkOnFloor();
        }
    }

    private IEnumerator OnSlimeDeadCoroutine()
    {
        if (exploding) yield break;
        exploding = true;
        GetComponent<AIBrain>().BrainActive = false;
        GetComponent<CharacterHorizontalMovement>().MovementSpeed = 0;
        deathFeedbacks?.PlayFeedbacks();
        _animator.SetBool(AnimatorExplosion, true);
        
        var startTime = Time.time;
        // Ends after timeToExplode seconds, or earlier once the player character is dead with
        // TotalDie set.
        yield return new WaitUntil(() => Time.time - startTime > timeToExplode ||
                                         KingVariables._Character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead && KingVariables._Character.TotalDie);
        
        if (_health.IsAlive && !alreadyExploded)
        {
            alreadyExploded = true;
            explosionFeedbacks.PlayFeedbacks();
            _health.Kill();
        }
        _animator.enabled = false;
        exploding = false;
    }
    
    IEnumerator DropCrystal()
    {
        // When haveTrail is false nothing spawns and _canDrop is never set back to true, so Update
        // schedules no further drops.
        if (haveTrail)
        {
            // The prefab is chosen when the coroutine starts, before the wait, so a switch to
            // floor mode during the wait still spawns the ceiling prefab that time.
            if (!ceilingWalking)
            {
                yield return new WaitForSeconds(timeBetweenDropCrystal);
                Instantiate(_crystalTrail, _crystalInstantiationPos.position, Quaternion.identity);
                _canDrop = true;
            }
            else
            {
                yield return new WaitForSeconds(timeBetweenDropCrystal);
                Instantiate(_crystalTrailCeiling, _crystalInstantiationPos.position, Quaternion.identity);
                _canDrop = true;
            }
        }
    }
    private void PlayStepFeedback()
    {
        // Does nothing when no step feedback is assigned.
        stepsFeedbacks?.PlayFeedbacks();
    }
}
