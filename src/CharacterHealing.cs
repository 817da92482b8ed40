/*
 * Turns a blood resource into heals. The resource fills up to maxHealingResource, and any overflow
 * is converted into whole loads, up to maxHealingLoads. While the button is held, CastHealing runs
 * a timed cast, heals, and casts again for as long as CheckConditions still passes. Broken loads
 * keep the load count at zero and drain the resource at intervals. Other systems test and spend
 * the combined pool through HaveEnough and ConsumeHealingResource, and most state changes are
 * written out with ESAsync.
 */
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using Scripts.Controller.ProgressControllers;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterHealing : CharacterAbility
{
    //Animator parameters
    private static readonly int HealingCasting = Animator.StringToHash("HealingCasting");
    private static readonly int Healing = Animator.StringToHash("Healing");
    private static readonly int AnimatorParticlesStatus = Animator.StringToHash("status");

    //Config parameters
    [Space(15)]
    [SerializeField]
    private float maxHealingResource;
    [SerializeField]
    private int maxHealingLoads;
    [SerializeField]
    private int healingAmount;
    [SerializeField]
    private float pickShardsCooldown;

    [SerializeField]
    private float castTime;
    [SerializeField]
    private float healingTime;
    [SerializeField, Min(0)]
    private float coolDown;
    [SerializeField, Range(0f, 100f)]
    private float freeHealingChance;
    
    [Header("Blood Falling Config")]
    [SerializeField]
    private float fallTimeInterval;
    [SerializeField]
    private float bloodFallAmount;
    [SerializeField]
    private bool HealShake = true;

    //References
    [Header("References")]
    [SerializeField]
    private Animator _animatorHealingParticles;
    [SerializeField] 
    private ParticleSystem blood1Particles;
    [SerializeField]
    private ParticleSystem blood2Particles;

    //Feedbacks
    [Header("Feedbacks")]
    [SerializeField]
    private MMFeedbacks startHealingFeedbacks;
    [SerializeField]
    private MMFeedbacks HealFeedbacks;
    [SerializeField]
    private MMFeedbacks InterruptionFeedbacks;
    [SerializeField]
    private MMFeedbacks HealKnockBackFeedbacks;
    [SerializeField]
    private MMFeedbacks freeHealingFeedbacks;
    [SerializeField]
    private MMFeedbacks theDoctorFeedbacks;

    private HealingAbilityHUD _healingAbilityHUD;

    /// <summary>
    /// Partial fill, kept between 0 and maxHealingResource by the setter; a full value counts as
    /// one usable heal.
    /// </summary>
    private float _currentHealingResource;
    /// <summary>
    /// Whole stored charges; the property clamps them to 0..maxHealingLoads.
    /// </summary>
    private int _currentHealingLoads;
    private bool _buttonCast;

    /// <summary>
    /// Set while TheVampireCoroutine runs, so Update's call each frame does not stack coroutines.
    /// </summary>
    private bool _vampiring;
    private bool _casting;
    private bool _healing;
    private bool _hit;
    private bool _inCooldown;
    private bool _brokenLoads;
    /// <summary>
    /// Lets Update start only one BloodFallingCoroutine at a time.
    /// </summary>
    private bool _bloodFallingRunning;

    /// <summary>
    /// When this is set, LoadPersistentData copies the three fields below into the live state.
    /// </summary>
    public bool loadCustomBlood;
    public float _currentHealingResourceDEMO;
    public int maxHealingLoadsDEMO;
    public int _currentHealingLoadsDEMO;

    public float MaxHealingResource
    {
        get => maxHealingResource;
        set => maxHealingResource = Mathf.Max(value, 0f);
    }

    public int MaxHealingLoads
    {
        get => maxHealingLoads;
        set => maxHealingLoads = Mathf.Max(value, 0);
    }

    public int HealingAmount
    {
        get => healingAmount;
        set => healingAmount = Mathf.Max(value, 0);
    }

    public float CurrentHealingResource 
    { 
        get => _currentHealingResource;
        set
        {
            _currentHealingResource = value;

            // Worked example with max 100 and 1 of 3 loads, when the value is set to 250: loads to
            // add = min(2, 2) = 2, giving 3 loads and resource min(250-200, 100) = 50. With 2 of 3
            // loads: min(2, 1) = 1, giving 3 loads and resource min(150, 100) = 100.
            if (!_brokenLoads && _currentHealingLoads < maxHealingLoads && _currentHealingResource >= maxHealingResource)
            {
                // Blocks shard pickup for pickShardsCooldown seconds after each conversion.
                LockPickingShards();
                
                var totalLoadsToAdd = Mathf.Min((int)(_currentHealingResource / maxHealingResource), MaxHealingLoads - CurrentHealingLoads);
                CurrentHealingLoads += totalLoadsToAdd;
                _currentHealingResource = Mathf.Min(_currentHealingResource - totalLoadsToAdd * maxHealingResource, MaxHealingResource);
            }
            else _currentHealingResource = Mathf.Min(_currentHealingResource, maxHealingResource);
            
            SavePersistentData();
        }
    }

    public int CurrentHealingLoads
    {
        get => _currentHealingLoads;
        set => _currentHealingLoads = Mathf.Clamp(value, 0, maxHealingLoads);
    }

    public bool CanPickShards { get; set; }
    
    public bool CancelUse { get; set; }

    /// <summary>
    /// Setting this true zeroes the loads; setting it false does not bring them back.
    /// </summary>
    public bool BrokenLoads
    {
        get => _brokenLoads;
        set
        {
            _brokenLoads = value;

            if (_brokenLoads)
                _currentHealingLoads = 0;
            
            SavePersistentData();
        }
    }

    /// <summary>
    /// Full means the resource is at maximum and either every load is filled or loads are broken.
    /// </summary>
    public bool IsFull =>  (_brokenLoads || _currentHealingLoads >= maxHealingLoads) && _currentHealingResource >= maxHealingResource;

    protected override void Initialization()
    {
        base.Initialization();

        _healingAbilityHUD = FindObjectOfType<HealingAbilityHUD>();
        CanPickShards = true;
        // Hits only count while casting; see OnHit.
        _health.OnHit += OnHit;
        
        LoadPersistentData();
    }

    private void Update()
    {
        // Loads are zeroed again every frame while broken, so load changes made elsewhere do not
        // last.
        if (_brokenLoads)
            _currentHealingLoads = 0;

        // Started every frame; it exits at once if already running or if the rate is zero.
        StartCoroutine(TheVampireCoroutine());

        if (_brokenLoads && !_bloodFallingRunning)
            StartCoroutine(BloodFallingCoroutine());
    }

    private IEnumerator TheVampireCoroutine()
    {
        if (_vampiring || KingVariables._totalBloodPerSecond == 0)
            yield break;

        _vampiring = true;

        while(KingVariables._totalBloodPerSecond != 0)
        {
            // Goes through the property, so each tick can convert to a load and save.
            CurrentHealingResource++;
            // Rate is ticks per second: 4 gives one point every 0.25s.
            yield return new WaitForSeconds(1f / KingVariables._totalBloodPerSecond);
        }

        _vampiring = false;
    }

    private void OnHit()
    {
        // The flag makes CheckConditions fail, which interrupts the cast; it is cleared when the
        // interruption is handled.
        if (_casting)
            _hit = true;
    }

    protected override void HandleInput()
    {
        _buttonCast = player.GetButton(InputControls.L_Action);
    }

    public override void ProcessAbility()
    {
        // Only one CastHealing runs at a time, because the casting and healing flags cover its
        // whole loop.
        if (!_casting && !_healing && CheckConditions())
            StartCoroutine(CastHealing());
    }

    public override void UpdateAnimator()
    {
        _character._animator.SetBool(HealingCasting, _casting);
        _character._animator.SetBool(Healing, _healing);
    }

    private IEnumerator CastHealing()
    {
        // Scythe and basic-attack state is stopped before the cast starts.
        KingVariables._skillController.StopScythe();
        KingVariables._skillController.StopScytheBools();
        KingVariables._skillController.StopBasicAttackBools();
        
        startHealingFeedbacks?.PlayFeedbacks();

        // Perk levels 0, 1 and 2 give 1.7, 1.7×1.125 and 1.7×1.25. Any other level leaves the
        // particle speed unchanged.
        if (KingVariables._healSpeedPerks == 0)
        {
            var main = blood1Particles.main;
            main.simulationSpeed = 1.7f;
            var main2 = blood2Particles.main;
            main2.simulationSpeed = 1.7f;
        }
        else if (KingVariables._healSpeedPerks == 1)
        {
            var main = blood1Particles.main;
            main.simulationSpeed = 1.9125f;
            var main2 = blood2Particles.main;
            main2.simulationSpeed = 1.9125f;
        }
        else if (KingVariables._healSpeedPerks == 2)
        {
            var main = blood1Particles.main;
            main.simulationSpeed = 2.125f;
            var main2 = blood2Particles.main;
            main2.simulationSpeed = 2.125f;
        }
        
        _animatorHealingParticles.SetInteger(AnimatorParticlesStatus, 1);
        
        do
        {
            _casting = true;

            // i runs from 0 to 1 over castTime minus 0.125s per perk level. Example: castTime 1
            // with 2 perks gives a 0.75s cast.
            for (var i = 0f; i <= 1f; i += Time.deltaTime / (castTime - KingVariables._healSpeedPerks * 0.125f))
            {
                yield return null;
                // Conditions are checked every frame, so letting go of the button, taking a hit or
                // moving cancels the cast and starts the cooldown.
                if (!CheckConditions())
                {
                    startHealingFeedbacks?.StopFeedbacks();
                    _health.CantHealFlick();

                    _casting = false;
                    _hit = false;
                
                    StartCoroutine(HealingCooldown());
                    yield break;
                }
            }
            
            _casting = false;
            _healing = true;

            Heal();

            yield return new WaitForSeconds(healingTime);

            _healing = false;
        }
        while (CheckConditions());
    }

    private bool CheckConditions()
    {
        // True only when the ability is permitted, no skill is running, the bow is not aiming, use
        // is not cancelled, there is no cooldown and no pending hit, and the button is held.
        if (AbilityPermitted &&  !KingVariables._skillController.SkillInProgress && !KingVariables._bowController.IsAiming &&
            !CancelUse && !_inCooldown && !_hit && _buttonCast)
        {
            
            // Needs either a stored load or a full resource.
            if (_currentHealingLoads > 0 || _currentHealingResource >= maxHealingResource)
            {
                if (_controller.State.IsGrounded && _character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Normal)
                {
                    if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Idle ||
                        _character.MovementState.CurrentState == CharacterStates.MovementStates.Dangling ||
                        _character.MovementState.CurrentState == CharacterStates.MovementStates.InverseDangling)
                    {
                        // Also needs the character grounded, in the Normal condition, Idle or
                        // dangling, and below maximum health.
                        return _health.CurrentHealth < _health.MaximumHealth;
                    }
                }
            }
        }
        
        return false;
    }
    
    private void Heal()
    {
        //Play feedback heal
        if (!KingPerks.Perks[KingPerks.PerkId.HealKnockBack].Acquired)
            HealFeedbacks?.PlayFeedbacks();
        
        //Do shake heal
        if (HealShake)
        {
            ProCamera2DShake.Instance.Shake("HealShake");
            ReInput.players.GetPlayer(0).SetVibration(0, .2f, .2f);
            ReInput.players.GetPlayer(0).SetVibration(1, .2f, .2f);
        }
        
        _animatorHealingParticles.SetInteger(AnimatorParticlesStatus, 0);
        
        if (!KingPerks.Perks[KingPerks.PerkId.TheDoctor].Acquired)
        {
            _health.CurrentHealth = Mathf.Min(_health.CurrentHealth + healingAmount, _health.MaximumHealth);
            
            // Random.Range with ints gives 1..100. At 25% chance, rolls 1..25 are free, and any
            // roll above 25 pays the cost.
            if (!KingPerks.Perks[KingPerks.PerkId.AutoReloadWhenHeal].Acquired || Random.Range(1, 101) > freeHealingChance)
            {
                // A full resource is spent before a stored load. These fields are changed
                // directly, so no conversion happens here.
                if (_currentHealingResource >= maxHealingResource)
                    _currentHealingResource -= maxHealingResource;
                else
                    _currentHealingLoads--;
            }
            else 
                freeHealingFeedbacks?.PlayFeedbacks();
        }
        
        else
        {
            // TheDoctor spends up to two charges at once, limited by the missing health but at least
            // one. Example: 30 missing and 20 per heal gives 1, and so does 10 missing.
            var totalPossibleLoads = 2;
            // A full resource counts as one extra charge.
            var allLoads = _currentHealingLoads + (_currentHealingResource >= maxHealingResource ? 1 : 0);
            var maxLoadsInPlayer = Mathf.Min(totalPossibleLoads, allLoads, Mathf.Max(1, (_health.MaximumHealth - _health.CurrentHealth) / healingAmount));
            
            _health.CurrentHealth = Mathf.Min(_health.CurrentHealth + healingAmount * maxLoadsInPlayer, _health.MaximumHealth);

            // The resource charge is used first, and only the rest comes from loads. Example: 2
            // loads, a full resource, 50 missing and 20 per heal gives 2 charges for 40 health,
            // the resource is emptied and 1 load is left.
            if (_currentHealingResource >= maxHealingResource)
            {
                //start to use bloodLoot
                _currentHealingResource -= maxHealingResource;
                maxLoadsInPlayer -= 1;
            }

            _currentHealingLoads -= maxLoadsInPlayer;
            
            if (KingPerks.Perks[KingPerks.PerkId.AutoReloadWhenHeal].Acquired && Random.Range(1, 101) <= freeHealingChance)
            {
                // A free refill here comes after paying and goes through the property, so it can
                // turn into a load.
                CurrentHealingResource += maxHealingResource;
                freeHealingFeedbacks?.PlayFeedbacks();
            }

            theDoctorFeedbacks?.PlayFeedbacks();
        }

        if (KingPerks.Perks[KingPerks.PerkId.HealKnockBack].Acquired)
            HealKnockBackFeedbacks?.PlayFeedbacks();

        ProgressController.Progress.AddHealCounter();
        SavePersistentData();
    }
    
    private void LockPickingShards()
    {
        // Every conversion starts its own timer coroutine.
        StartCoroutine(PickShardsCooldown());
    }
    
    private IEnumerator PickShardsCooldown()
    {
        CanPickShards = false;
        yield return new WaitForSeconds(pickShardsCooldown);
        CanPickShards = true;
    }

    private IEnumerator HealingCooldown()
    {
        // While this is set, CheckConditions fails, so casting is blocked for coolDown seconds.
        _inCooldown = true;
        InterruptionFeedbacks?.PlayFeedbacks();
        
        // Particle status 2 is shown during the cooldown, then set back to 0.
        _animatorHealingParticles.SetInteger(AnimatorParticlesStatus, 2);
        
        yield return new WaitForSeconds(coolDown);
        
        _animatorHealingParticles.SetInteger(AnimatorParticlesStatus, 0);
        
        _inCooldown = false;        
    }

    private void LoadPersistentData()
    {
        // Without loadCustomBlood, the fields keep their inspector values.
        if (loadCustomBlood)
        {
            _currentHealingResource = _currentHealingResourceDEMO;
            maxHealingLoads = maxHealingLoadsDEMO;
            _currentHealingLoads = _currentHealingLoadsDEMO;
        }
    }

    public void SavePersistentData()
    {
        ESAsync.Save("CharacterHealing.Resource", _currentHealingResource);
        ESAsync.Save("CharacterHealing.MaxLoads", maxHealingLoads);
        ESAsync.Save("CharacterHealing.CurrentLoads", _currentHealingLoads);
    }

    /// <summary>
    /// Total pool = resource + loads × maxHealingResource. This can change state: with WarlockSoul,
    /// and when the pool falls short, 30 health is traded for 100 resource, which skips the
    /// property's clamp. Example: max 100, 1 load, 40 resource, asking 200 with 50 health leaves 20
    /// health and 140 resource, and the call returns true.
    /// </summary>
    public bool HaveEnough(float amount, bool ignorePerk = false)
    {
        if (!ignorePerk && KingPerks.Perks[KingPerks.PerkId.WarlockSoul].Acquired && _health.CurrentHealth > 30 && 
            amount > (_currentHealingResource + _currentHealingLoads * maxHealingResource))
        {
            _health.CurrentHealth -= 30;
            _currentHealingResource += 100;
        }
            
        return amount <= _currentHealingResource + _currentHealingLoads * maxHealingResource;
    }

    /// <summary>
    /// Zero or negative amounts succeed without any change, and a request larger than the pool
    /// returns false without any change.
    /// </summary>
    public bool ConsumeHealingResource(float amount)
    {
        if (amount <= 0)
            return true;
        
        var sum = _currentHealingResource + _currentHealingLoads * maxHealingResource;
        if (amount <= sum)
        {
            sum -= amount;

            // The remainder is split back into whole loads and a partial resource. Example: max
            // 100, 2 loads, 30 resource, spending 130 leaves 100, which becomes 1 load and 0
            // resource.
            _currentHealingLoads = (int) (sum / maxHealingResource);
            _currentHealingResource = sum - _currentHealingLoads * maxHealingResource;

            // An empty resource with loads left moves one load back into a full resource, so the
            // example ends with 0 loads and 100 resource.
            if (_currentHealingResource <= 0f && _currentHealingLoads > 0)
            {
                _currentHealingLoads--;
                _currentHealingResource = maxHealingResource;
            }

            SavePersistentData();

            return true;
        }

        return false;
    }

    private IEnumerator BloodFallingCoroutine()
    {
        _bloodFallingRunning = true;
        yield return new WaitForSeconds(fallTimeInterval);

        // The perk is ignored here, so draining never costs health. A drain happens only while
        // loads are still broken.
        if (BrokenLoads && HaveEnough(bloodFallAmount, true))
        {
            ConsumeHealingResource(bloodFallAmount);
            SavePersistentData();
            _healingAbilityHUD.FallBlood();
        }

        // Clearing the flag lets Update start the next drain, so drains repeat every
        // fallTimeInterval.
        _bloodFallingRunning = false;
    }

    /// <summary>
    /// Inspector button that sets fixed values directly, without the setters and without saving.
    /// </summary>
    [Button]
    public void FullBlood()
    {
        _brokenLoads = false;
        _currentHealingResource = 100;
        maxHealingLoads = 3;
        _currentHealingLoads = 3;
    }
}
