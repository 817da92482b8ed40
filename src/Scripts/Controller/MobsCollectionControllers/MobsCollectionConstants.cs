/*
 * Holds the bestiary's fixed roster: one nested static class per zone, each with a single
 * read-only sequence of Mob entries built once when the type initialises. Each Mob pairs an enemy
 * name with its zone's display name and a MobType. Of the sixteen zones, only four list any enemy,
 * with five entries in all; the rest are empty lists.
 */
using System.Collections.Generic;

namespace Scripts.Controller.MobsCollectionControllers
{
    /// <summary>
    /// The bestiary's enemies, zone by zone. A name is the enemy's key in the registry and in the
    /// save, so names are unique across the zones.
    /// </summary>
    public static class MobsCollectionConstants
    {
        public static class WastelandEnemies
        {
            /// <summary>
            /// An empty list means this zone contributes no enemies. Callers enumerating it get
            /// nothing, not null.
            /// </summary>
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class HeroesRestEnemies
        {
            /// <summary>
            /// Every entry here repeats the same zone string, and each name starts with the same
            /// zone prefix. A new entry should follow both patterns so its name stays distinct from
            /// those of other zones.
            /// </summary>
            public static readonly IEnumerable<Mob> enemies = new List<Mob>
            {
                new Mob("HR.AcidSlime", "Heroes Rest", MobType.Standard),
                new Mob("HR.SlimeQueen", "Heroes Rest", MobType.Boss)
            };
        }

        public static class TempleOfKingsEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class LightTowerEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class MausoleumEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class ForgeEnemies
        {
            /// <summary>
            /// This zone's one entry is a Boss, so the zone lists no Standard enemy.
            /// </summary>
            public static readonly IEnumerable<Mob> enemies = new List<Mob>
            {
                new Mob("TF.Phoenix", "Forge", MobType.Boss)
            };
        }

        public static class AscensionCaveEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class CradleOfLightEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>
            {
                new Mob("CL.Robot", "Cradle of Light", MobType.Boss)
            };
        }

        public static class InfiniteSeaEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class UnderseaFortressEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class EndOfWorldEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class TheAbyssEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class CosmosEnemies
        {
            /// <summary>
            /// This is the only Rare entry among the zones, and its zone holds no other enemy.
            /// </summary>
            public static readonly IEnumerable<Mob> enemies = new List<Mob>
            {
                new Mob("CO.DarkWorm", "Cosmos", MobType.Rare)
            };
        }

        public static class RoyalStairsEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class AeternaPalaceEnemies
        {
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }

        public static class PitOfTheDamnedEnemies
        {
            /// <summary>
            /// This list is empty like most of the others.
            /// </summary>
            public static readonly IEnumerable<Mob> enemies = new List<Mob>();
        }
    }
}
