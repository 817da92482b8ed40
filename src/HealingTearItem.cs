/*
 * Pickup that raises the King's maximum healing loads by one and saves the healing state.
 */
using MoreMountains.Tools;
using UnityEngine;

public class HealingTearItem : MoreMountains.CorgiEngine.PickableItem
{
    [SerializeField]
    private int vesselNumber;
    private CharacterHealing _characterHealing;

    protected override void Start()
    {
        base.Start();
        // Looked up on the King once at Start.
        _characterHealing = KingVariables._theKing.GetComponent<CharacterHealing>();
    }

    protected override bool CheckIfPickable()
    {
        // Cannot be picked if the King has no CharacterHealing.
        return base.CheckIfPickable() && _characterHealing;
    }

    protected override void Pick()
    {
        // Raises only the maximum; the current loads stay the same.
        _characterHealing.MaxHealingLoads++;
        _characterHealing.SavePersistentData();
    }
}
