/*
 * Keeps one Perk per PerkId in a static dictionary, which starts with none acquired.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The perks of the King's skill tree, each acquired or not.
/// </summary>
public static class KingPerks
{
    public enum PerkId
    {
        ItemSlot1,
        HealKnockBack,
        TheDoctor,
        AutoReloadWhenHeal,
        WarlockSoul,
        MegaMagnet,
        ParryShield,
        GhostArrow
    }

    public class Perk
    {
        public bool Acquired { get; internal set; }
    }

    /// <summary>
    /// Built from every PerkId value, so a new enum member gets its entry at once.
    /// </summary>
    public static readonly IReadOnlyDictionary<PerkId, Perk> Perks =
        Enum.GetValues(typeof(PerkId)).Cast<PerkId>().ToDictionary(id => id, id => new Perk());

    public static void AcquirePerk(PerkId perkId)
    {
        Perks[perkId].Acquired = true;
    }
}
