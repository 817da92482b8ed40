/*
 * Tests of GameManager, run through the engine test harness: a level loading a slot's saved
 * values, pause, map and inventory toggles driven by events, point-of-entry bookkeeping, respawn
 * and difficulty reload at a throne checkpoint, camera letterboxing, and the scene config CSV.
 * Most tests set up with World.Start or World.InLevel, then advance frames with Engine.Run or
 * Engine.Step before asserting, so the manager's start-up and per-frame work has run first. Throne
 * tests attach the private Throne helper to SceneManager.sceneLoaded, so each scene loaded after
 * that gets a matching throne checkpoint.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameManagerTests : EngineTest
{
    [Fact]
    public void ALevelLoadsTheSavedProgressOfTheSlot()
    {
        // World.Start(1) runs before the saves, so the values below are in place when the level
        // later reads them.
        World.Start(1);
        ESAsync.Save("Currency.CurrentCoins", 120);
        ESAsync.Save("DarkMatter.CurrentPlayerLevel", 3);
        ESAsync.Save("DarkMatter.CurrentDarkMatter", 40);
        ESAsync.Save("DarkMatter.CurrentAbilityPoints", 2);
        ESAsync.Save("Progress.deathCounter", 7);
        ESAsync.Save("HitsRecieved", 30);
        ESAsync.Save("difficulty", Difficulty.Hard);
        ESAsync.Save("Throne.Discovered." + Scenes.Level, true);
        ESAsync.Save("Quest.Quest9", 1);
        ESAsync.Save("CharacterHealing.CurrentLoads", 2);
        ESAsync.SaveGlobal("HaveSubtitles", false);

        // Running a tenth of a second after the load lets the manager read the saved keys before
        // any assert.
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);

        GameManager manager = GameManager.Instance;
        // The load must leave exactly one GameManager.
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Equal(120, manager.currentCoins);
        Assert.Equal(3, manager.currentPlayerLevel);
        Assert.Equal(40, manager.currentDarkMatter);
        // requiredDarkMatter was not saved; the test expects 1060 to be derived for player level
        // 3.
        Assert.Equal(1060, manager.requiredDarkMatter);
        Assert.Equal(2, manager.currentAbilityPoints);
        Assert.Equal(7, manager.deathCount);
        Assert.Equal(30, manager.hitsRecieved);
        Assert.Equal(Difficulty.Hard, manager._difficulty);
        // The saved Throne.Discovered flag for this level is expected to make the first throne
        // available.
        Assert.True(manager.thrones[0].available);
        Assert.False(manager.haveSubtitles);
        // No perk key was saved above, yet ItemSlot1 is expected to be acquired after the load.
        Assert.True(KingPerks.Perks[KingPerks.PerkId.ItemSlot1].Acquired);
        Assert.Equal(1, QuestManager.Instance.GetQuestStage(QuestManager.QuestId.Quest9));
        Assert.Equal(2, KingVariables._theKing.GetComponent<CharacterHealing>().CurrentHealingLoads);
        Assert.Equal(1f, manager.CurrentSceneConfig.zoneLevel);
        Assert.Same(Scenes.DefaultPipeline, UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset);
    }

    [Fact]
    public void PauseEventsStopTimeShowThePauseScreenAndPauseTheKing()
    {
        World.InLevel();
        Character king = KingVariables._Character;
        var inventory = Object.FindObjectOfType<InventoryInputManager>();

        // The first Pause event pauses everything listed below; the same event again resumes.
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Pause);

        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameManager.Instance.Paused);
        Assert.True(GUIManager.Instance.PauseScreen.activeSelf);
        Assert.True(KingVariables._kingAnimator.GetBool("Pause"));
        Assert.Equal(CharacterStates.CharacterConditions.Paused, king.ConditionState.CurrentState);
        Assert.False(inventory.enabled);

        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Pause);

        Assert.Equal(1f, Time.timeScale);
        Assert.False(GUIManager.Instance.PauseScreen.activeSelf);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, king.ConditionState.CurrentState);
        Assert.True(inventory.enabled);
        // The animator's Pause bool outlives the resume: it stays true through three steps and is
        // false only after the fourth.
        Engine.Step();
        Engine.Step();
        Engine.Step();
        Assert.True(KingVariables._kingAnimator.GetBool("Pause"));
        Engine.Step();
        Assert.False(KingVariables._kingAnimator.GetBool("Pause"));
    }

    [Fact]
    public void MapAndInventoryPausesFollowTheirOwnRules()
    {
        World.InLevel();

        // Map toggles like Pause, freezing time and showing the map screen, then restoring both.
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Map);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GUIManager.Instance.MapScreen.activeSelf);
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Map);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GUIManager.Instance.MapScreen.activeSelf);

        MMEventManager.TriggerEvent(new MMGameEvent("inventoryOpens"));
        Assert.Equal(0f, Time.timeScale);
        // While the inventory is open, a Pause event must not bring up the pause screen, and
        // closing the inventory alone returns time to 1.
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Pause);
        Assert.False(GUIManager.Instance.PauseScreen.activeSelf);
        MMEventManager.TriggerEvent(new MMGameEvent("inventoryCloses"));
        Assert.Equal(1f, Time.timeScale);

        // With CantPause set, the Pause event has no effect and time keeps running.
        GameManager.Instance.CantPause = true;
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Pause);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PointsOfEntryKeepOneEntryPerLevel()
    {
        GameManager manager = Scenes.Managers();

        manager.StorePointsOfEntry("Forge", 1, Character.FacingDirections.Left);
        manager.StorePointsOfEntry("Crypt", 4, Character.FacingDirections.Right);
        // Storing Forge again replaces its entry instead of adding one, so the count stays at 2
        // and Forge holds index 2 facing Right.
        manager.StorePointsOfEntry("Forge", 2, Character.FacingDirections.Right);

        Assert.Equal(2, manager.PointsOfEntry.Count);
        Assert.Equal(2, manager.GetPointsOfEntry("Forge").PointOfEntryIndex);
        Assert.Equal(Character.FacingDirections.Right, manager.GetPointsOfEntry("Forge").FacingDirection);
        // Clearing Forge must leave Crypt's entry untouched.
        manager.ClearPointOfEntry("Forge");
        Assert.Null(manager.GetPointsOfEntry("Forge"));
        Assert.Equal(4, manager.GetPointsOfEntry("Crypt").PointOfEntryIndex);
    }

    [Fact]
    public void ThroneRespawnSpawnsTheKingAtTheThroneOfItsScene()
    {
        World.Start(1);
        // Every scene loaded from here on gets a throne at (12, 1) whose name matches
        // LastThroneCheckPointOtherScene.
        SceneManager.sceneLoaded += (scene, mode) => Throne("Throne of the forge", new Vector3(12, 1));
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
        GameManager manager = GameManager.Instance;
        manager.LastThroneScene = Scenes.Level;
        manager.LastThroneCheckPointOtherScene = "Throne of the forge";
        manager.MustRespawninTrhone = true;
        // Health is lowered so the respawn's restore to InitialHealth is visible.
        KingVariables._health.CurrentHealth = 1;

        manager.RespawninThrone();

        Assert.Equal(new Vector3(12, 1), KingVariables._theKing.transform.position);
        Assert.Equal(KingVariables._health.InitialHealth, KingVariables._health.CurrentHealth);
        Assert.False(manager.MustRespawninTrhone);

        // From the menu, the respawn has to load LastThroneScene first and place the King once
        // that scene has run.
        SceneManager.LoadScene(Scenes.Menu);
        Engine.Step();
        manager.MustRespawninTrhone = true;
        manager.RespawninThrone();
        Engine.Run(0.1f);

        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(12, 1), KingVariables._theKing.transform.position);
        Assert.False(manager.MustRespawninTrhone);
    }

    [Fact]
    public void DifficultyReloadLoadsTheThroneSceneAndPutsTheKingOnTheThrone()
    {
        World.Start(1);
        SceneManager.sceneLoaded += (scene, mode) => Throne("Throne of the forge", new Vector3(-6, 1));
        SceneManager.LoadScene("Crypt");
        Engine.Run(0.1f);
        GameManager manager = GameManager.Instance;
        manager.LastThroneScene = Scenes.Level;
        manager.LastThroneCheckPointOtherScene = "Throne of the forge";
        // Time is frozen beforehand so the test can see the reload set timeScale back to 1.
        Time.timeScale = 0f;

        manager.ReloadDifficultyMode();
        Engine.Run(0.1f);

        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(-6, 1), KingVariables._theKing.transform.position);
        Assert.Equal(1f, Time.timeScale);

        // From the throne's own scene, the King of the reloaded scene is put on the throne.
        GameObject king = KingVariables._theKing;
        manager.ReloadDifficultyMode();
        Engine.Run(0.1f);
        // Unity's overloaded == reports a destroyed object as null, so this shows the reload
        // destroyed the old King.
        Assert.True(king == null);
        Assert.Equal(new Vector3(-6, 1), KingVariables._theKing.transform.position);
    }

    [Fact]
    public void CamerasAreLetterboxedTo16By9()
    {
        // The camera is inactive, so the letterboxing is expected to reach disabled cameras as
        // well.
        var inactiveCamera = new GameObject("Map camera");
        Camera mapCamera = inactiveCamera.AddComponent<Camera>();
        inactiveCamera.SetActive(false);
        Screen.width = 1920;
        Screen.height = 1200;
        try
        {
            // 1920 by 1200 has aspect 1.6, narrower than 16/9 (about 1.778), so height shrinks to
            // 1.6 / 1.778 = 0.9, centred with 0.05 above and below.
            Scenes.Managers();
            Engine.Step();
            Assert.Equal(new Rect(0, 0.05f, 1, 0.9f).ToString(), mapCamera.rect.ToString());

            // 2560 by 1080 has aspect about 2.370, wider than 16/9, so width shrinks to 1.778 /
            // 2.370 = 0.75, centred at x = 0.125.
            Screen.width = 2560;
            Screen.height = 1080;
            Scenes.Managers();
            Engine.Step();
            Assert.Equal(new Rect(0.125f, 0, 0.75f, 1).ToString(), mapCamera.rect.ToString());
        }
        finally
        {
            // The screen size is set back to 1920 by 1080 so later tests see it unchanged.
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    [Fact]
    public void TheSceneConfigTableComesFromTheCsvFile()
    {
        // The CSV holds a header, a blank line and two rows; Crypt's zone level is the non-number
        // "x".
        GameManager manager = Scenes.Managers()
            .With("sceneConfigFile", new TextAsset("sceneName,zoneLevel,worldMapZoneName\n\nForge,2.5,North\nCrypt,x,South\n"));

        Engine.Step();

        // Neither the header nor the blank line becomes a config, leaving exactly the two named
        // rows in file order.
        Assert.Equal(new[] { "Forge", "Crypt" }, manager.SceneConfigs.Select(c => c.sceneName));
        Assert.Equal(2.5f, manager.SceneConfigs[0].zoneLevel);
        // An unparseable zone level falls back to 1.
        Assert.Equal(1f, manager.SceneConfigs[1].zoneLevel);
        Assert.Equal("South", manager.SceneConfigs[1].worldMapZoneName);
    }

    /// <summary>
    /// Builds a bare throne checkpoint whose throneName equals its object name, which the tests set
    /// to match LastThroneCheckPointOtherScene.
    /// </summary>
    private static void Throne(string name, Vector3 position)
    {
        var throne = new GameObject(name);
        throne.transform.position = position;
        CheckPoint checkPoint = throne.AddComponent<CheckPoint>();
        checkPoint.throne = true;
        checkPoint.throneName = name;
    }
}
