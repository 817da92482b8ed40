/*
 * Keeps a kill count for every collectible enemy, saves it under the enemy's name and decides when
 * an enemy becomes visible in the collection. OnEnable builds one name-keyed registry from the
 * per-zone enemy lists and loads the saved counts when a save slot is open. RegisterEnemyKill is
 * the write path: it raises and saves the count, runs the achievement and quest checks, and on the
 * kill that first crosses the type's threshold it sends a notification and pays gold. Visibility,
 * the collection percentage and the quest stage changes all come from these counts through
 * IsEnemyVisible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using Scripts.Controller.AchievementControllers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Scripts.Controller.MobsCollectionControllers
{
    /// <summary>
    /// The static MobsCollection field points at whichever instance was enabled last, and
    /// achievement code reaches this controller through it.
    /// </summary>
    public class MobsCollectionController : MonoBehaviour
    {
        /// <summary>
        /// Mobs controller
        /// </summary>
        public static MobsCollectionController MobsCollection;
        
        /// <summary>
        /// Save file of this controller
        /// </summary>
        private string _mobsCollectionFile;

        /// <summary>
        /// Kills required to show sprites for Standard enemies
        /// </summary>
        [Header("Standard Enemies")]
        public const int NumberToShowStandard = 30;

        /// <summary>
        /// Gold reward for unlocking Standard Enemies
        /// </summary>
        public const int StandardGoldReward = 250;
        
        /// <summary>
        /// DarkMatter reward for unlocking Standard Enemies
        /// </summary>
        public const int StandardDarkMatterReward = 0;
        
        /// <summary>
        /// Kills required to show sprites for Rare enemies
        /// </summary>
        [Header("Rare Enemies")]
        public const int NumberToShowRare = 10;

        /// <summary>
        /// Gold reward for unlocking Rare Enemies
        /// </summary>
        public const int RareGoldReward = 500;
        
        /// <summary>
        /// DarkMatter reward for unlocking Rare Enemies
        /// </summary>
        public const int RareDarkMatterReward = 0;
        
        /// <summary>
        /// Kills required to show sprites for Boss Enemies
        /// </summary>
        [Header("Boss Enemies")]
        public const int NumberToShowBoss = 1;
        
        /// <summary>
        /// Gold reward for unlocking Boss Enemies
        /// </summary>
        public const int BossGoldReward = 2000;
        
        /// <summary>
        /// DarkMatter reward for unlocking Boss Enemies
        /// </summary>
        public const int BossDarkMatterReward =  0;

        /// <summary>
        /// List of mobs's names to store them and their kill counts
        /// </summary>
        private Dictionary<string, Mob> _killRegistry;

        /// <summary>
        /// Rebuilds the registry from scratch on every enable, adding the enemies of each zone list
        /// in turn.
        /// </summary>
        private void OnEnable()
        {
            // static object to access from everywhere
            MobsCollection = this;

            // populate _killRegistry
            _killRegistry = new Dictionary<string, Mob>();
            // Add throws on a repeated name, so enemy names must be unique across all zone lists.
            // A duplicate would stop OnEnable before the later zones are added and before the
            // saved counts are loaded.
            foreach (Mob enemy in MobsCollectionConstants.WastelandEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            foreach (Mob enemy in MobsCollectionConstants.HeroesRestEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            foreach (Mob enemy in MobsCollectionConstants.TempleOfKingsEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.LightTowerEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.MausoleumEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.ForgeEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.AscensionCaveEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.CradleOfLightEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.InfiniteSeaEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.UnderseaFortressEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.EndOfWorldEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.TheAbyssEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.CosmosEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.RoyalStairsEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.AeternaPalaceEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            foreach (Mob enemy in MobsCollectionConstants.PitOfTheDamnedEnemies.enemies)
            {
                _killRegistry.Add(enemy.Name, enemy);
            }
            
            // Counts are loaded only when a save slot is active. Until LoadVariables runs, each
            // mob keeps whatever count it already holds.
            if (ESAsync.Initialized && ESAsync.CurrentSlot > -1)
            {
                LoadVariables();
            }
        }

        /// <summary>
        /// Reads each count back from the save key equal to the enemy name, which is the same key
        /// RegisterEnemyKill writes.
        /// </summary>
        public void LoadVariables()
        {
            foreach (KeyValuePair<string, Mob> mob in _killRegistry)
            {
                mob.Value.KillCount = ESAsync.Load(mob.Key, 0);
            }
        }
        
        /// <summary>
        /// Every time user opens mobs collection, award available rewards
        /// </summary>
        public void AwardWhenCollectionUnlocked()
        {
            // Pays for every mob already at or past its type's threshold, each time it is called.
            // Unlike CheckForRewards, it does not check for the MobsMenuEnabled key and it uses >=
            // rather than an exact kill count. Example: a Rare mob with 12 kills and a Boss with 1
            // kill add 500 + 2000 = 2500 coins in one call.
            foreach (KeyValuePair<string,Mob> iter in _killRegistry)
            {
                if (_killRegistry.ContainsKey(iter.Key))
                {
                    switch (_killRegistry[iter.Key].Type)
                    {
                        case MobType.Boss:
                            // Each payout adds the gold directly to currentCoins and calls
                            // SpawnCoins with showIndicator set. Dark matter is spawned only if
                            // the player has a soul and is below level 20, so level 19 gets it and
                            // level 20 does not.
                            if (_killRegistry[iter.Key].KillCount >= NumberToShowBoss)
                            {
                                GameManager.Instance.currentCoins += BossGoldReward;
                                KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true); 
                                if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                                {
                                    KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                                }
                            }
                            break;
                        case MobType.Rare:
                            if (_killRegistry[iter.Key].KillCount >= NumberToShowRare)
                            {
                                GameManager.Instance.currentCoins += RareGoldReward;
                                KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true);
                                if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                                {
                                    KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                                }
                            }
                            break;
                        case MobType.Standard:
                            if (_killRegistry[iter.Key].KillCount >= NumberToShowStandard)
                            {
                                GameManager.Instance.currentCoins += StandardGoldReward;
                                KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true);
                                if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                                {
                                    KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                                }
                            }
                            break;
                        default:
                            break;
                    }                
                }
            }
        }
        
        /// <summary>
        /// Register that an enemy was killed in the game
        /// </summary>
        /// <param name="enemy"></param>
        public void RegisterEnemyKill(string enemy)
        {
            // Names not in the registry are ignored: nothing is counted, saved or checked.
            if (_killRegistry.ContainsKey(enemy))
            {
                // A boss count never goes past 1. Repeat kills leave it at 1, so only the kill that
                // makes the enemy visible goes on to the notification and reward steps.
                bool wasVisible = IsEnemyVisible(_killRegistry[enemy]);
                if (_killRegistry[enemy].Type == MobType.Boss)
                    _killRegistry[enemy].KillCount = 1;
                else
                    _killRegistry[enemy].KillCount += 1;
                
                // Saved under the enemy name itself, the key LoadVariables reads back.
                ESAsync.Save(enemy, _killRegistry[enemy].KillCount);
                
                // The achievement and quest checks run on every kill of a known enemy, including
                // kills after it is already visible, because they come before the early return.
                checkAchievementForMobKills(enemy);
                // Example: a Standard mob going from 29 to 30 kills was not visible before, so the
                // notification and the 250-gold reward run. The 31st kill finds it already visible
                // and returns here.
                if (wasVisible)
                    return;
                CheckVisibleForNotification(enemy, _killRegistry[enemy]);
                CheckForRewards(_killRegistry[enemy]);
            }
        }

        #region Achievements
        
        /// <summary>
        /// Achieve achievements related to mobs
        /// </summary>
        /// <param name="enemy"></param>
        private void checkAchievementForMobKills(string enemy)
        {
            // Defeat Phoenix Challenge
            if (enemy.Equals("TF.Phoenix") && KingVariables._bowController.crystalArrowPermitted == false)
            {
                // Awarded only when crystalArrowPermitted is false at the moment of the kill.
                AchievementController.Achievements.achieve(AchievementConstants.Challenges
                    .DefeatPhoenixWithoutTeleportArrow);
            }
            
            // Achieve ACHIEVEMENT_CL_ROBOT_NO_DOUBLE_JUMP
            if(enemy.Equals("CL.Robot") && KingVariables._characterJump.NumberOfJumps == 1){
                // NumberOfJumps of exactly 1 at the moment of the kill is what qualifies the robot
                // challenge.
                AchievementController.Achievements.achieve(AchievementConstants.Challenges
                    .DefeatRobotWithoutDoubleJump);
            }

            // Achieve ACHIEVEMENT_LORE_FINISH_COLLECTION
            if (GetCollectionPercentage() >= 100)
            {
                // Checked on every kill. Once the collection reaches 100 percent, each further
                // kill calls achieve again, and achieve repeats its save each time.
                AchievementController.Achievements.achieve(AchievementConstants.Lore
                    .FinishCollection);
            }

            // Quests (advance after collection 50, 70, 90 and 100%)
            if (GetCollectionPercentage() >= 50 && ESAsync.Load("Quest.Quest3", -1) == (int)QuestManager.DialogStage.Index3)
            {
                // Each quest block fires only when the saved Quest.Quest3 stage equals its exact
                // trigger stage and the collection has reached its percentage. It then refreshes
                // the quest text and saves the next stage. No block's new stage matches any
                // trigger stage, so one kill moves the quest forward by at most one step.
                QuestInfoText text = FindObjectOfType<QuestInfoText>();
                // FindObjectOfType returns null when no QuestInfoText is in the scene, and the new
                // stage is saved regardless.
                if (text != null)
                    text.UpdatedQuestText(QuestManager.QuestId.Quest3.ToString());
                ESAsync.Save("Quest.Quest3", (int)QuestManager.DialogStage.Index4);
            }
            if (GetCollectionPercentage() >= 70 && ESAsync.Load("Quest.Quest3", -1) == (int)QuestManager.DialogStage.Index7)
            {
                QuestInfoText text = FindObjectOfType<QuestInfoText>();
                if (text != null) 
                    text.UpdatedQuestText(QuestManager.QuestId.Quest3.ToString());
                ESAsync.Save("Quest.Quest3", (int)QuestManager.DialogStage.Index8);
            }
            if (GetCollectionPercentage() >= 90 && ESAsync.Load("Quest.Quest3", -1) == (int)QuestManager.DialogStage.Index11)
            {
                QuestInfoText text = FindObjectOfType<QuestInfoText>();
                if (text != null)
                    text.UpdatedQuestText(QuestManager.QuestId.Quest3.ToString());
                ESAsync.Save("Quest.Quest3", (int)QuestManager.DialogStage.Index12);
            }
            if (GetCollectionPercentage() >= 100 && ESAsync.Load("Quest.Quest3", -1) == (int)QuestManager.DialogStage.Index16)
            {
                QuestInfoText text = FindObjectOfType<QuestInfoText>();
                if (text != null)
                    text.UpdatedQuestText(QuestManager.QuestId.Quest3.ToString());
                ESAsync.Save("Quest.Quest3", (int)QuestManager.DialogStage.Index17);
            }
        }
        
        #endregion
        
        #region Save Functions
        /// <summary>
        /// Check if mob should appear as visible for the Notification bar
        /// </summary>
        /// <param name="enemyId"></param>
        /// <param name="mob"></param>
        private void CheckVisibleForNotification(string enemyId, Mob mob)
        {
            // Notifications begin only once the MobsMenuEnabled key exists in the save.
            if (!ESAsync.KeyExists("MobsMenuEnabled"))
                return;

            // Equality means only the kill that lands exactly on the threshold notifies.
            // RegisterEnemyKill also skips mobs that were already visible before the kill.
            if ((mob.Type == MobType.Standard && mob.KillCount == NumberToShowStandard) ||
                (mob.Type == MobType.Rare && mob.KillCount == NumberToShowRare) ||
                (mob.Type == MobType.Boss && mob.KillCount == NumberToShowBoss))
            {
                QuestInfoText text = FindObjectOfType<QuestInfoText>();
                if (text != null)
                    text.NotifyMobVisible(enemyId, mob);
            }
        }
        
        /// <summary>
        /// Check if mob should award a coin reward on this specific kill
        /// </summary>
        /// <param name="mob"></param>
        private void CheckForRewards(Mob mob)
        {
            // only award after opening the mobs collection first time
            if (!ESAsync.KeyExists("MobsMenuEnabled"))
                return;

            // Uses the same exact-threshold rule as the notification, so each mob pays once
            // through this path. Kills that crossed a threshold before the menu key existed are
            // not paid here; AwardWhenCollectionUnlocked pays for every visible mob when it runs.
            switch (mob.Type)
            {
                // A boss pays 2000 gold, a rare mob 500 and a standard mob 250, plus dark matter
                // under the same soul and level rule. Any other type pays nothing.
                case MobType.Boss:
                    if (mob.KillCount == NumberToShowBoss)
                    {
                        // award builtin gold
                        GameManager.Instance.currentCoins += BossGoldReward;
                        KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true);
                        
                        // if has soul, award darkmatter
                        if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                        {
                            KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                        }
                    }
                    break;
                case MobType.Rare:
                    if (mob.KillCount == NumberToShowRare)
                    {
                        // award builtin gold
                        GameManager.Instance.currentCoins += RareGoldReward;
                        KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true);
                        
                        // if has soul, award darkmatter
                        if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                        {
                            KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                        }
                    }
                    break;
                case MobType.Standard:
                    if (mob.KillCount == NumberToShowStandard)
                    {
                        // award gold
                        GameManager.Instance.currentCoins += StandardGoldReward;
                        KingVariables._darkMatterSpawner.SpawnCoins(0, showIndicator: true);
                        
                        // if has soul, award darkmatter
                        if (KingVariables._characterSoul.HasSoul && GameManager.Instance.currentPlayerLevel < 20)
                        {
                            KingVariables._darkMatterSpawner.SpawnDarkMatter(0, 2, false);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Retrieval Methods

        /// <summary>
        /// Get kill number of an enemy
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public int GetEnemyKills(string enemy)
        {
            // Unknown names report 0 instead of throwing.
            return _killRegistry.ContainsKey(enemy) ? _killRegistry[enemy].KillCount : 0;
        }

        /// <summary>
        /// Check if enemy sprite should be visible
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public bool IsEnemyVisible(string enemy)
        {
            // Unknown names are reported as not visible.
            return _killRegistry.TryGetValue(enemy, out var mob) && IsEnemyVisible(mob);
        }

        /// <summary>
        /// Thresholds are inclusive: a Standard mob shows at 30 kills, a Rare one at 10 and a Boss
        /// at 1. Any other type never shows.
        /// </summary>
        public bool IsEnemyVisible(Mob mob)
        {
            switch (mob.Type)
            {
                case MobType.Boss:
                    return mob.KillCount >= NumberToShowBoss;
                    
                case MobType.Rare:
                    return mob.KillCount >= NumberToShowRare;
                    
                case MobType.Standard:
                    return mob.KillCount >= NumberToShowStandard;
                    
                default:
                    return false;
            }
        }

        /// <summary>
        /// Get the names of enemies currently visible on the mobs collection
        /// </summary>
        /// <returns></returns>
        public string[] GetEnemyVisible()
        {
            // ids of enemies whose silhouettes must be visible
            return _killRegistry.Where(
                mob => IsEnemyVisible(mob.Value)
                ).Select(mob => mob.Key).ToArray();
        }
        
        /// <summary>
        /// Returns every registered name, visible or not.
        /// </summary>
        public string[] GetAllEnemies()
        {
            return _killRegistry.Select(value => value.Key).ToArray();
        }
        
        /// <summary>
        /// Get the percentage of collection so far
        /// </summary>
        /// <returns></returns>
        public float GetCollectionPercentage()
        {
            try
            {
                // Visible enemies as a share of all registered ones, computed in float: 12 visible
                // out of 48 gives 1200 / 48 = 25, and 1 out of 3 gives about 33.33. The quest
                // checks at 50, 70, 90 and 100 therefore compare against fractional values.
                return ((float)GetEnemyVisible().Length * 100) / _killRegistry.Count;
            }
            catch (DivideByZeroException)
            {
                return 0;
            }
        }
        
        /// <summary>
        /// Get the type of mob/enemy
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public MobType GetEnemyType(string enemy)
        {
            // Unlike GetEnemyKills, the indexer throws KeyNotFoundException for a name that is not
            // in the registry.
            return _killRegistry[enemy].Type;
        }
        
        /// <summary>
        /// Get the zone of mob/enemy
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public string GetEnemyZone(string enemy)
        {
            // Throws for unknown names in the same way as GetEnemyType.
            return _killRegistry[enemy].Zone;
        }
        
        #endregion

    }
}
