/*
 * Drives quest stages and achievements through the running game and checks both the live state and
 * what ends up in the save. Each test builds a world with World.InLevel or World.Start and then
 * calls QuestManager or AchievementController directly. It advances time with Engine.Run or
 * Engine.Step so that rewards, spawned items and unlocks can settle before the asserts. Results
 * are read back through ESAsync.Load and LoadGlobal, so a check shows whether a value was written
 * and not only whether it was held in memory.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using Scripts.Controller.AchievementControllers;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using QuestId = QuestManager.QuestId;

public class QuestAndAchievementTests : EngineTest
{
    /// <summary>
    /// Stage 2 of Quest9 adds 1000 coins straight to currentCoins and also drops two CoinItem
    /// objects worth 0 each, so picking them up adds nothing more. The stage is stored under
    /// Quest.Quest9 along with an Updated flag.
    /// </summary>
    [Fact]
    public void SettingAQuestStageSavesItAndPaysTheStagesReward()
    {
        World.InLevel();
        QuestManager quests = QuestManager.Instance;
        int coins = GameManager.Instance.currentCoins;

        quests.SetQuestStage(QuestId.Quest9, 2);
        Engine.Run(0.1f);

        Assert.Equal(2, quests.GetQuestStage(QuestId.Quest9));
        Assert.Equal(2, ESAsync.Load("Quest.Quest9", 0));
        Assert.True(ESAsync.Load("Quest.Quest9.Updated", false));
        Assert.Equal(coins + 1000, GameManager.Instance.currentCoins);
        Assert.Equal(2, Object.FindObjectsOfType<CoinItem>().Length);
        Assert.All(Object.FindObjectsOfType<CoinItem>(), coin => Assert.Equal(0, coin.value));

        // Out-of-range stages are clamped: 99 becomes 5, the last stage of Quest1, and -3 becomes
        // 0.
        quests.SetQuestStage(QuestId.Quest1, 99);
        Assert.Equal(5, quests.GetQuestStage(QuestId.Quest1));
        quests.SetQuestStage(QuestId.Quest1, -3);
        Assert.Equal(0, quests.GetQuestStage(QuestId.Quest1));
    }

    [Fact]
    public void AQuestsDarkMatterComesAsPebblesOnlyToAKingWithHisSoul()
    {
        World.InLevel();
        QuestManager quests = QuestManager.Instance;
        // Picks the first quest whose final stage rewards dark matter. The null-conditional makes
        // a stage with no Reward compare as false instead of throwing.
        Quest withDarkMatter = quests.QuestList.First(q => q.Stages.Last().Reward?.DarkMatter > 0);

        quests.SetQuestStage(withDarkMatter.Id, 99);
        Engine.Run(0.5f);

        // The true argument counts inactive pebbles as well.
        Assert.Equal(8, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Length);

        // With the soul flag cleared, setting the same quest to its last stage again leaves the
        // count at 8, so no further pebbles appear.
        KingVariables._characterSoul.With("hasSoul", false);
        quests.SetQuestStage(withDarkMatter.Id, 99);
        Engine.Run(0.5f);
        Assert.Equal(8, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Length);
    }

    [Fact]
    public void QuestStagesAndTextsComeFromTheSaveAndTheLocalization()
    {
        World.Start(1);
        // The handler runs on each scene load. The Level scene loaded below gets a Localization
        // object whose CSV has a Spanish title for Quest9 but an empty Spanish description for
        // stage 1.
        SceneManager.sceneLoaded += (scene, mode) => new GameObject("Localization").AddComponent<Fungus.Localization>()
            .With("localizationFile", new TextAsset(
                "Key,Description,Standard,Spanish\n" +
                "Quest.Quest9.title,,A bloody weapon,Un arma sangrienta\n" +
                "Quest.Quest9.stage_1.description,,Find the forge,\n"));
        // The language and the Quest9 stage are saved before the scene loads, and the asserts
        // expect the quest to start at stage 1 and in Spanish.
        ESAsync.SaveGlobal("FirstStartLanguage", true);
        ESAsync.SaveGlobal("GameLanguage", "Spanish");
        ESAsync.Save("Quest.Quest9", 1);

        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);

        Quest quest = QuestManager.Instance.QuestList.First(q => q.Id == QuestId.Quest9);
        Assert.Equal(1, quest.CurrentStageIndex);
        Assert.Equal("Un arma sangrienta", quest.Title);
        // The empty Spanish cell falls back to the Standard text. Quest2's title is still expected
        // in Spanish, although its key is not in this CSV.
        Assert.Equal("Find the forge", quest.CurrentStage.Description);
        Assert.Equal("La Cripta Maldita", QuestManager.Instance.QuestList.First(q => q.Id == QuestId.Quest2).Title);
    }

    [Fact]
    public void FinishingEveryQuestButTheFifthUnlocksTheQuestsAchievement()
    {
        World.Start(1);
        GameManager.Instance._difficulty = Difficulty.Normal;
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
        QuestManager quests = QuestManager.Instance;

        // Every quest except Quest5 and Quest36 is driven to its clamped last stage, and after a
        // step the achievement is still locked. Finishing Quest36 unlocks it, so Quest5 is not
        // required.
        foreach (Quest quest in quests.QuestList.Where(q => q.Id != QuestId.Quest5 && q.Id != QuestId.Quest36))
            quests.SetQuestStage(quest.Id, 99);
        Engine.Step();
        Assert.False(ESAsync.LoadGlobal(AchievementConstants.Lore.FinishAllQuests, false));

        quests.SetQuestStage(QuestId.Quest36, 99);
        Engine.Step();
        Assert.True(ESAsync.LoadGlobal(AchievementConstants.Lore.FinishAllQuests, false));
    }

    [Fact]
    public void AchievingUnlocksSavesAndReachesSteamExceptOnEasy()
    {
        World.InLevel();
        AchievementController achievements = AchievementController.Achievements;
        string id = AchievementConstants.Game.Get75Chests;

        // On Easy, achieve writes no global key. On Normal the same call unlocks the achievement,
        // saves it globally, creates both the global and the slot save file, and stores the stat
        // with Steam.
        GameManager.Instance._difficulty = Difficulty.Easy;
        achievements.achieve(AchievementConstants.Game.GetAllHeartPieces);
        Assert.False(ESAsync.KeyExistsGlobal(AchievementConstants.Game.GetAllHeartPieces));

        GameManager.Instance._difficulty = Difficulty.Normal;
        achievements.achieve(id);

        Assert.True(achievements.isAchievementAcquired(id));
        Assert.True(ESAsync.LoadGlobal(id, false));
        Assert.True(ES3.FileExists("GlobalSave.es3"));
        Assert.True(ES3.FileExists("Save1/SaveFile.es3"));
        Assert.True(SteamUserStats.IsStored(id));
    }

    [Fact]
    public void TheTempleChallengeNeedsAllTenDungeons()
    {
        World.Start(1);
        GameManager.Instance._difficulty = Difficulty.Normal;
        AchievementController achievements = AchievementController.Achievements;
        string temple = AchievementConstants.Challenges.FinishTempleOfKings;

        // Nine of the ten TK dungeon ids leave the temple challenge locked, and the tenth unlocks
        // it.
        for (int i = 1; i <= 9; i++) achievements.achieve("TK.dungeon" + i);
        Assert.False(ESAsync.LoadGlobal(temple, false));

        achievements.achieve("TK.dungeon10");
        Assert.True(ESAsync.LoadGlobal(temple, false));
    }

    [Fact]
    public void BattleChallengesUnlockOnlyWhenTheirConditionHeld()
    {
        World.Start(1);
        GameManager.Instance._difficulty = Difficulty.Normal;
        AchievementController achievements = AchievementController.Achievements;

        // Each battle is opened, fed its events and closed, and its result is read from the global
        // save. After 15 splatteredEgg calls the Wormorok challenge is unlocked. Letting the AI
        // heal once, calling puzzlePlayed six times, or taking one hit in the Queen battle each
        // leaves that challenge locked.
        achievements.startActivatedAchievementBattle("WormorokEggs");
        for (int i = 0; i < 15; i++) achievements.splatteredEgg();
        achievements.endActivatedAchievementBattle();
        Assert.True(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatWormorokAfterCatching25Eggs, false));

        achievements.startActivatedAchievementBattle("AINoHeal");
        achievements.allowedAIHealItself();
        achievements.endActivatedAchievementBattle();
        Assert.False(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatAIWithoutAllowingItToHeal, false));

        achievements.startActivatedAchievementBattle("SwordNoFail");
        for (int i = 0; i < 6; i++) achievements.puzzlePlayed();
        achievements.endActivatedAchievementBattle();
        Assert.False(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatSwordWithoutFailingAtPuzzle, false));

        achievements.damageControlStartBattle(AchievementConstants.Challenges.DefeatQueenWithoutFailAtFullLight);
        achievements.damageControlGotDamage();
        achievements.damageControlEndBattle(AchievementConstants.Challenges.DefeatQueenWithoutFailAtFullLight);
        Assert.False(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatQueenWithoutFailAtFullLight, false));
    }

    [Fact]
    public void ThresholdAchievementsUnlockAtTheirCounts()
    {
        World.Start(1);
        GameManager.Instance._difficulty = Difficulty.Normal;
        AchievementController achievements = AchievementController.Achievements;

        // Each threshold is checked just below and then at its value: 41 and 42 ability points, 17
        // and 18 heart pieces, 74 and 75 chests. Below the threshold no global key is created at
        // all.
        achievements.CheckAbilityPoints(41);
        achievements.CheckHeartPiecesAchievement(17);
        achievements.CheckOpenedChests(74);
        Assert.False(ESAsync.KeyExistsGlobal(AchievementConstants.Game.AllSkillPoints));
        Assert.False(ESAsync.KeyExistsGlobal(AchievementConstants.Game.GetAllHeartPieces));
        Assert.False(ESAsync.KeyExistsGlobal(AchievementConstants.Game.Get75Chests));

        achievements.CheckAbilityPoints(42);
        achievements.CheckHeartPiecesAchievement(18);
        achievements.CheckOpenedChests(75);
        Assert.True(ESAsync.KeyExistsGlobal(AchievementConstants.Game.AllSkillPoints));
        Assert.True(ESAsync.KeyExistsGlobal(AchievementConstants.Game.GetAllHeartPieces));
        Assert.True(ESAsync.KeyExistsGlobal(AchievementConstants.Game.Get75Chests));
    }
}
