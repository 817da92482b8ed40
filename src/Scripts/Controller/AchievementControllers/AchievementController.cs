/*
 * Tracks which achievements the player holds, saves each one as a global flag and mirrors it to
 * Steam. OnEnable merges the four category lists from AchievementConstants into one id-keyed
 * dictionary and, when a save slot is open, loads the saved flags. achieve is the single entry
 * point that every other award path funnels into. Boss challenges share a set of flags: a start
 * call arms an activation name and resets the flags, gameplay callbacks flip or count them during
 * the fight, and the matching end call decides whether to award and then resets again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Scripts.Controller.LanguageControllers;
using UnityEngine;
using Steamworks;
using Random = UnityEngine.Random;

namespace Scripts.Controller.AchievementControllers
{
    /// <summary>
    /// The static Achievements field points at whichever instance was enabled last, and other
    /// classes call achieve through it.
    /// </summary>
    public class AchievementController : MonoBehaviour
    {
        #region GLOBAL_VARIABLES
        
        /// <summary>
        /// These thresholds are inclusive, because the verification methods compare with &gt;=: 42
        /// or 43 ability points both earn the skill achievement. The egg count is compared the same
        /// way when the Wormorok fight ends.
        /// </summary>
        private const int EggsSplatteredForAchievement = 15, TotalHeartPiecesForAchievement = 18, AbilityPointsForAchievement = 42, ChestsOpenedForAchievement = 75;
        /// <summary>
        /// Keyed by achievement id, and the same ids are the global save keys used by achieve and
        /// LoadVariables.
        /// </summary>
        private Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();
        /// <summary>
        /// Holds the id of a boss fight that still qualifies for its no-damage achievement, or
        /// empty when no fight is armed or the player was hit.
        /// </summary>
        private string damageControl = "";
        /// <summary>
        /// Name of the armed challenge fight, matched as a string by endActivatedAchievementBattle
        /// and empty between fights.
        /// </summary>
        private string achievementActivation = "";
        
        // specific variables for specific achievements validations
        // used on bosses that must perform some specific action before being defeated
        private bool fooledByBeholder;
        private bool AIgotHealed;
        public int eggsSplattered = 0;
        private int swordPuzzlesPlayed = 0;
        private bool KingCloneGotHealed;
        /// <summary>
        /// These public flags can be set directly by other objects as well as through the callback
        /// methods below, and resetActivatedAchievementActivation restores all of them.
        /// </summary>
        public bool arrowShot = false;
        public bool firstTry = true, flashedByQueen;
        public static AchievementController Achievements;
        /// <summary>
        /// Scratch output for SteamHasAchievement. Each query overwrites it, so its value only
        /// means something right after that call.
        /// </summary>
        private bool _achieved = true;

        #endregion
        
        private void OnEnable()
        {
            Achievements = this;

            // The indexer overwrites rather than throws, so if two lists share an id the entry
            // from the later list wins.
            foreach (var achievement in AchievementConstants.Game.GameAchievements)
            {
                _achievements[achievement.id] = achievement;
            }
            foreach (var achievement in AchievementConstants.Lore.LoreAchievements)
            {
                _achievements[achievement.id] = achievement;
            }
            foreach (var achievement in AchievementConstants.Challenges.ChallengeAchievements)
            {
                _achievements[achievement.id] = achievement;
            }
            foreach (var achievement in AchievementConstants.Additional.AdditionalAchievements)
            {
                _achievements[achievement.id] = achievement;
            }
            
            // Flags are read only once the save system is ready and a slot is chosen; otherwise
            // each flag keeps its current value until LoadVariables is called.
            if (ESAsync.Initialized && ESAsync.CurrentSlot > -1)
            {
                LoadVariables();
            }
        }

        public void LoadVariables()
        {
            foreach (var achievement in _achievements)
            {
                try
                {
                    // Each flag is read from the global save under its id. An exception on one
                    // entry is swallowed so that the remaining ids still load.
                    _achievements[achievement.Key].acquired = ESAsync.LoadGlobal(achievement.Key, false);
                }
                catch (Exception)
                {
                    // prevent errors from old saves conflicting
                }
            }
        }

        #region Achievements Methods

        /// <summary>
        /// Does nothing for ids that are not in the dictionary or when the difficulty is Easy.
        /// Otherwise the flag is set and saved even if it was already held, so a repeat call
        /// repeats the save and the Steam check.
        /// </summary>
        public void achieve(string id)
        {
            if (!_achievements.ContainsKey(id) || GameManager.Instance._difficulty == Difficulty.Easy)
                return;

            _achievements[id].acquired = true;
            ESAsync.SaveGlobal(id, true);

            // When Steam is not initialized nothing is sent. Any exception from the Steam calls is
            // only logged, and the local flag and save that were already written stay in place.
            try
            {
                // Steam Achieve
                if (SteamManager.Initialized)
                {
                    SteamAchieve(id);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            // Temple of Kings dungeon ids skip the forced game save here and instead check whether
            // all ten dungeons are done. Every other id forces SaveGame right away.
            if (id.StartsWith("TK.dungeon"))
            {
                checkFullTKAchievement(id);
            }
            else
            {
                ESAsync.ForceSaving = true;
                ESAsync.SaveGame(false);
            }

            Debug.Log(id + " earned");
        }

        public bool isAchievementAcquired(string id)
        {
            // Unknown ids count as not acquired rather than throwing.
            return _achievements.ContainsKey(id) && _achievements[id].acquired;
        }
        

        /// <summary>
        /// Any id that starts with TK, other than FinishTempleOfKings, triggers the check. Example:
        /// achieving TK.dungeon7 while the other nine of TK.dungeon1 to TK.dungeon10 are already
        /// held makes all ten true, so FinishTempleOfKings is awarded through achieve.
        /// </summary>
        public void checkFullTKAchievement(string id)
        {
            if (id.StartsWith("TK")
                && !id.Equals(AchievementConstants.Challenges.FinishTempleOfKings))
            {
                bool achieved = true;
                for (int i = 1; i <= 10; i++)
                {
                    if (!isAchievementAcquired("TK.dungeon" + i))
                        achieved = false;
                }

                if (achieved)
                    achieve(AchievementConstants.Challenges.FinishTempleOfKings);
            }
        }

        #region Achievement by Activation - Boss Level

        /// <summary>
        /// Arms the no-damage check for one fight. Example: start("X") then end("X") awards X;
        /// start("X"), then a hit, then end("X") awards nothing, because damageControlGotDamage
        /// cleared the armed id.
        /// </summary>
        public void damageControlStartBattle(String id)
        {
            damageControl = id;;
        }
        
        public void damageControlEndBattle(String id)
        {
            if (damageControl.Equals(id))
                achieve(id);
            // Cleared whatever the outcome, so the next fight must be armed again.
            damageControl = "";
        }

        public void damageControlGotDamage()
        {
            damageControl = "";
        }
        
        /// <summary>
        /// The flags are reset after the name is stored, so counts left over from earlier play do
        /// not carry into this fight.
        /// </summary>
        public void startActivatedAchievementBattle(string activation)
        {
            achievementActivation = activation;
            resetActivatedAchievementActivation();
        }
        
        /// <summary>
        /// Only the branch that matches the armed name is tested, and an unknown or empty name
        /// falls to default and awards nothing. The flags and the name are cleared afterwards, so a
        /// second end call awards nothing.
        /// </summary>
        public void endActivatedAchievementBattle()
        {
            switch (achievementActivation)
            {
                case "WormorokEggs":
                    if (eggsSplattered >= EggsSplatteredForAchievement)
                        achieve(AchievementConstants.Challenges.DefeatWormorokAfterCatching25Eggs);
                    break;
                
                case "AINoHeal":
                    if (!AIgotHealed)
                        achieve(AchievementConstants.Challenges.DefeatAIWithoutAllowingItToHeal);
                    break;
                
                case "BeholderNoFool":
                    if (!fooledByBeholder)
                        achieve(AchievementConstants.Challenges.DefeatBeholderWithoutFoolingYou);
                    break;
                
                case "SwordNoFail":
                    // Requires exactly five puzzles: four or six plays both miss the achievement.
                    if (swordPuzzlesPlayed == 5)
                        achieve(AchievementConstants.Challenges.DefeatSwordWithoutFailingAtPuzzle);
                    break;

                case "DevourerWestNoArrow":
                    if (!arrowShot)
                        achieve(AchievementConstants.Challenges.DefeatDevourerWestWithoutArrows);
                    break;

                case "KingCloneNoHeal":
                    if (!KingCloneGotHealed)
                        achieve(AchievementConstants.Challenges.DefeatKingCloneWithoutAllowingHimToHeal);
                    break;

                case "ChaosFirstTry":
                    if (firstTry)
                        achieve(AchievementConstants.Challenges.FleeChaosAtFirstTry);
                    break;
                
                case "QueenNoFlash":
                    if (!flashedByQueen)
                        achieve(AchievementConstants.Challenges.DefeatQueenWithoutFailAtFullLight);
                    break;

                default:
                    break;
            }
            resetActivatedAchievementActivation();
            achievementActivation = "";
        }

        /// <summary>
        /// Restores the passing state for every challenge: counters go to zero, failure flags go to
        /// false and firstTry goes to true.
        /// </summary>
        private void resetActivatedAchievementActivation()
        {
            fooledByBeholder = false;
            swordPuzzlesPlayed = 0;
            AIgotHealed = false;
            eggsSplattered = 0;
            arrowShot = false;
            KingCloneGotHealed = false;
            firstTry = true;
            flashedByQueen = false;
        }

        public void gotFlashedByQueen()
        {
            flashedByQueen = true;
        }

        public void gotFooledByBeholder()
        {
            fooledByBeholder = true;
        }
        
        public void puzzlePlayed()
        {
            swordPuzzlesPlayed++;
        }
        
        public void allowedAIHealItself()
        {
            AIgotHealed = true;
        }
        
        public void splatteredEgg()
        {
            eggsSplattered++;
        }

        public void KingCloneHeal()
        {
            KingCloneGotHealed = true;
        }

        #endregion

        #region Achievements by verification

        public void CheckHeartPiecesAchievement(int current)
        {
            if (current >= TotalHeartPiecesForAchievement)
            {
                achieve(AchievementConstants.Game.GetAllHeartPieces);
            }
        }

        public void CheckAbilityPoints(int points)
        {
            if (points >= AbilityPointsForAchievement)
            {
                achieve(AchievementConstants.Game.AllSkillPoints);
            }
        }

        public void CheckOpenedChests(int totalChestsOpened)
        {
            if (totalChestsOpened >= ChestsOpenedForAchievement)
            {
                achieve(AchievementConstants.Game.Get75Chests);
            }
        }
        #endregion

        #endregion

        #region Steam

        /// <summary>
        /// Asks Steam whether the current user already holds the achievement and returns the answer
        /// through the shared _achieved field.
        /// </summary>
        public bool SteamHasAchievement(string achievement)
        {
            SteamUserStats.GetAchievement(achievement, out _achieved);
            return _achieved;
        }
        
        /// <summary>
        /// The coroutine runs on GameManager.Instance, so its lifetime follows that object rather
        /// than this controller.
        /// </summary>
        public void SteamAchieve(string achievementId)
        {
            if (!SteamHasAchievement(achievementId))
            {
                GameManager.Instance.StartCoroutine(SetAchiCoroutine(achievementId));
            }
        }

        /// <summary>
        /// Retries until StoreStats reports success. Each pass sets the achievement if Steam does
        /// not yet show it, or only stores stats if it already does, then waits 15 seconds before
        /// testing the result. Even a first-pass success therefore ends the coroutine 15 seconds
        /// later, and a failed SetAchievement leaves callback false so the pass repeats.
        /// </summary>
        private IEnumerator SetAchiCoroutine(string achievementId)
        {
            bool callback = false;

            do
            {
                if (!SteamHasAchievement(achievementId) && SteamUserStats.SetAchievement(achievementId))
                {
                    callback = SteamUserStats.StoreStats();
                }
                else if (SteamHasAchievement(achievementId))
                {
                    callback = SteamUserStats.StoreStats();
                }

                yield return new WaitForSeconds(15f);
            } while (!callback);
        }


        #endregion
    }
}
