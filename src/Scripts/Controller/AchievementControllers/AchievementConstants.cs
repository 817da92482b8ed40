/*
 * Lists the game's 27 achievements in four nested static classes, each exposing its list as a
 * read-only sequence of Achievement objects. Game, Lore and Challenges also declare a string
 * constant per id and build their lists from those constants; Additional writes its ids inline.
 * Each Achievement gets a category label, the id, an English title and two numbers that run from 1
 * to 27 in list order, with the same number in both places.
 */
using System.Collections.Generic;

namespace Scripts.Controller.AchievementControllers
{
    /// <summary>
    /// The achievements, by category. An id is the registry key, the global save key and the name
    /// that Steam knows; ids are unique across the four lists.
    /// </summary>
    public static class AchievementConstants
    {
        public static class Game
        {
            /// <summary>
            /// Every id in this class is the category name, a dot and the member name, as in
            /// Game.GetAllHeartPieces; a new constant that keeps this pattern cannot clash with the
            /// other lists' ids.
            /// </summary>
            public const string GetAllHeartPieces = "Game.GetAllHeartPieces";
            public const string AllSkillPoints = "Game.AllSkillPoints";
            public const string Get75Chests = "Game.Get75Chests";
            public const string LevelUpTo20 = "Game.LevelUpTo20";

            /// <summary>
            /// Built once, when Game's static fields are first initialized; reading one of the
            /// consts above does not trigger that, because C# copies const values into the caller
            /// at compile time. The same copying means a changed id reaches other assemblies only
            /// after they are rebuilt.
            /// </summary>
            public static readonly IEnumerable<Achievement> GameAchievements = new List<Achievement>
            {
                new Achievement("Game", GetAllHeartPieces, "Get all heart pieces", 1, 1),
                new Achievement("Game", AllSkillPoints, "All skill points", 2, 2),
                new Achievement("Game", Get75Chests, "Get 75 chests", 3, 3),
                new Achievement("Game", LevelUpTo20, "Level up to 20", 4, 4)
            };
        }

        public static class Lore
        {
            public const string FinishAllQuests = "Lore.FinishAllQuests";
            public const string FinishCollection = "Lore.FinishCollection";

            /// <summary>
            /// The numbers go on from Game's last one, 4, as 5 and 6; each is written by hand, so
            /// inserting an entry into an earlier list shifts nothing here.
            /// </summary>
            public static readonly IEnumerable<Achievement> LoreAchievements = new List<Achievement>
            {
                new Achievement("Lore", FinishAllQuests, "Finish all quests", 5, 5),
                new Achievement("Lore", FinishCollection, "Finish collection", 6, 6)
            };
        }

        public static class Challenges
        {
            public const string FinishTempleOfKings = "Challenges.FinishTempleOfKings";
            public const string DefeatWormorokAfterCatching25Eggs = "Challenges.DefeatWormorokAfterCatching25Eggs";
            public const string DefeatAIWithoutAllowingItToHeal = "Challenges.DefeatAIWithoutAllowingItToHeal";
            public const string DefeatBeholderWithoutFoolingYou = "Challenges.DefeatBeholderWithoutFoolingYou";
            public const string DefeatSwordWithoutFailingAtPuzzle = "Challenges.DefeatSwordWithoutFailingAtPuzzle";
            public const string DefeatDevourerWestWithoutArrows = "Challenges.DefeatDevourerWestWithoutArrows";
            public const string DefeatKingCloneWithoutAllowingHimToHeal = "Challenges.DefeatKingCloneWithoutAllowingHimToHeal";
            public const string FleeChaosAtFirstTry = "Challenges.FleeChaosAtFirstTry";
            public const string DefeatQueenWithoutFailAtFullLight = "Challenges.DefeatQueenWithoutFailAtFullLight";
            public const string DefeatPhoenixWithoutTeleportArrow = "Challenges.DefeatPhoenixWithoutTeleportArrow";
            public const string DefeatRobotWithoutDoubleJump = "Challenges.DefeatRobotWithoutDoubleJump";

            /// <summary>
            /// The category label passed is "Challenge", while the ids start with "Challenges.";
            /// code that groups by label must use the singular word.
            /// </summary>
            public static readonly IEnumerable<Achievement> ChallengeAchievements = new List<Achievement>
            {
                new Achievement("Challenge", FinishTempleOfKings, "Finish temple of kings", 7, 7),
                new Achievement("Challenge", DefeatWormorokAfterCatching25Eggs, "Defeat wormorok after catching 25 eggs", 8, 8),
                new Achievement("Challenge", DefeatAIWithoutAllowingItToHeal, "Defeat ai without allowing it to heal", 9, 9),
                new Achievement("Challenge", DefeatBeholderWithoutFoolingYou, "Defeat beholder without fooling you", 10, 10),
                new Achievement("Challenge", DefeatSwordWithoutFailingAtPuzzle, "Defeat sword without failing at puzzle", 11, 11),
                new Achievement("Challenge", DefeatDevourerWestWithoutArrows, "Defeat devourer west without arrows", 12, 12),
                new Achievement("Challenge", DefeatKingCloneWithoutAllowingHimToHeal, "Defeat king clone without allowing him to heal", 13, 13),
                new Achievement("Challenge", FleeChaosAtFirstTry, "Flee chaos at first try", 14, 14),
                new Achievement("Challenge", DefeatQueenWithoutFailAtFullLight, "Defeat queen without fail at full light", 15, 15),
                new Achievement("Challenge", DefeatPhoenixWithoutTeleportArrow, "Defeat phoenix without teleport arrow", 16, 16),
                new Achievement("Challenge", DefeatRobotWithoutDoubleJump, "Defeat robot without double jump", 17, 17)
            };
        }

        /// <summary>The ten dungeons of the temple; all ten finish the temple challenge.</summary>
        public static class Additional
        {
            /// <summary>
            /// These ids are literals with the prefix "TK.", not constants, and do not follow the
            /// category-dot-name pattern of the other lists; they take numbers 18 to 27, so the
            /// next entry would be 28.
            /// </summary>
            public static readonly IEnumerable<Achievement> AdditionalAchievements = new List<Achievement>
            {
                new Achievement("Additional", "TK.dungeon1", "Temple dungeon 1", 18, 18),
                new Achievement("Additional", "TK.dungeon2", "Temple dungeon 2", 19, 19),
                new Achievement("Additional", "TK.dungeon3", "Temple dungeon 3", 20, 20),
                new Achievement("Additional", "TK.dungeon4", "Temple dungeon 4", 21, 21),
                new Achievement("Additional", "TK.dungeon5", "Temple dungeon 5", 22, 22),
                new Achievement("Additional", "TK.dungeon6", "Temple dungeon 6", 23, 23),
                new Achievement("Additional", "TK.dungeon7", "Temple dungeon 7", 24, 24),
                new Achievement("Additional", "TK.dungeon8", "Temple dungeon 8", 25, 25),
                new Achievement("Additional", "TK.dungeon9", "Temple dungeon 9", 26, 26),
                new Achievement("Additional", "TK.dungeon10", "Temple dungeon 10", 27, 27)
            };
        }
    }
}
