/*
 * Exercises the progress screens and the Fungus commands that feed them. Each test builds a level
 * through World and sets quest, save or skill state. It then steps or runs the Engine so the UI
 * refreshes, and reads the results back. The quest log is driven with Rewired axis and button
 * input on the pause screen. The bestiary is fed kills and checked for visibility, rewards and
 * percentage. Flowchart blocks are assembled from real commands and run by name. The end screen,
 * HUD and item pop-up are checked through TextMeshPro texts that Hud finds by object name.
 */
using System;
using System.Linq;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Rewired;
using Scripts.Controller;
using Scripts.Controller.AchievementControllers;
using Scripts.Controller.MobsCollectionControllers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using QuestId = QuestManager.QuestId;

public class ProgressScreensTests : EngineTest
{
    /// <summary>
    /// Rewired axis id that the quest log reads to move its selection. Every test that sets it
    /// resets it to zero in a finally block, so a failed assertion cannot leave the axis held.
    /// </summary>
    private const int VerticalAxis = 15;

    /// <summary>
    /// Searches inactive objects as well, so screens the game has switched off can still be
    /// inspected. First throws when no component has that name, which fails the test at the lookup
    /// rather than later.
    /// </summary>
    private static T Hud<T>(string child) where T : Component =>
        Object.FindObjectsOfType<T>(true).First(c => c.name == child);

    [Fact]
    public void TheQuestLogListsStartedQuestsSortedAndMovesWithTheAxis()
    {
        // Started quests are given in an order that differs from the order asserted below (13, 1,
        // 9, 2), so the log sorts them by its own rule rather than keeping the order they started
        // in. Quest2, at stage 99, ends up last.
        World.InLevel();
        QuestManager quests = QuestManager.Instance;
        quests.SetQuestStage(QuestId.Quest9, 1);
        quests.SetQuestStage(QuestId.Quest2, 99);
        quests.SetQuestStage(QuestId.Quest13, 1);
        quests.SetQuestStage(QuestId.Quest1, 2);
        Quest first = quests.QuestList.First(q => q.Id == QuestId.Quest1);
        // Quest1 sits at stage 2 with both descriptions set. The description panel then shows
        // stage 2's text first and stage 1's text faded behind an alpha tag, as the assertions
        // after the first move show.
        first.Stages[1].Description = "Find the crypt";
        first.Stages[2].Description = "Open the gate";

        // Opening the pause screen and stepping once lets the log build its list before the list
        // is read.
        GUIManager.Instance.PauseScreen.SetActive(true);
        Engine.Step();

        // Every child of the list content is taken as a QuestItem, including slots beyond the four
        // started quests. The fifth slot exists, but its first text is inactive.
        QuestItem[] items = Hud<RectTransform>("List content").Cast<Transform>().Select(t => t.GetComponent<QuestItem>()).ToArray();
        Assert.Equal(new[] { QuestId.Quest13, QuestId.Quest1, QuestId.Quest9, QuestId.Quest2 }, items.Take(4).Select(i => i.Quest.Id));
        Assert.False(items[4].GetComponentsInChildren<TMP_Text>(true)[0].gameObject.activeSelf);
        // The first item starts selected, and its quest is saved as read under the Quest.<id>.Read
        // key.
        Assert.True(items[0].Selected);
        Assert.True(ESAsync.Load("Quest.Quest13.Read", false));

        Player player = ReInput.players.GetPlayer(0);
        // Holding the axis at -1 moves the selection down by one on the first step.
        player.SetAxis(VerticalAxis, -1f);
        try
        {
            Engine.Step();
            Assert.True(items[1].Selected);
            Assert.False(items[0].Selected);
            // The newly selected item's animator reports status 1.
            Assert.Equal(1, items[1].GetComponent<Animator>().GetInteger("status"));
            string description = Hud<TextMeshProUGUI>("Description").text;
            Assert.StartsWith("<align=\"left\">Open the gate", description);
            Assert.Contains("<alpha=#4D>Find the crypt", description);

            // The timings show the repeat: 0.2 s later the selection has not moved again, and 0.25
            // s after that it has reached the fourth item. A further 0.5 s leaves it there, on the
            // last started quest, not on the empty fifth slot.
            Engine.Run(0.2f);
            Assert.True(items[1].Selected);
            Engine.Run(0.25f);
            Assert.True(items[3].Selected);
            Engine.Run(0.5f);
            Assert.True(items[3].Selected);
        }
        finally
        {
            player.SetAxis(VerticalAxis, 0f);
        }
    }

    [Fact]
    public void TheQuestLogReopenedOnTheDescriptionLeavesTheListStill()
    {
        // Two started quests are enough for the selection to have somewhere to move if the list
        // took input.
        World.InLevel();
        QuestManager.Instance.SetQuestStage(QuestId.Quest9, 1);
        QuestManager.Instance.SetQuestStage(QuestId.Quest1, 1);
        GameObject pause = GUIManager.Instance.PauseScreen;
        pause.SetActive(true);
        Engine.Step();
        Player player = ReInput.players.GetPlayer(0);
        // Button 16 is held for exactly one step while the log is open; the pause screen is then
        // closed and reopened.
        player.SetButton(16, true);
        Engine.Step();
        player.SetButton(16, false);
        pause.SetActive(false);
        Engine.Step();
        pause.SetActive(true);

        // One step with the axis down after reopening must not move the selection off the first
        // item.
        player.SetAxis(VerticalAxis, -1f);
        try
        {
            Engine.Step();
        }
        finally
        {
            player.SetAxis(VerticalAxis, 0f);
        }
        Assert.True(Hud<RectTransform>("List content").GetChild(0).GetComponent<QuestItem>().Selected);
    }

    [Fact]
    public void TheBestiaryCountsKillsShowsEnemiesAtTheirThresholdAndPays()
    {
        World.InLevel();
        // Difficulty is fixed to Normal before any kill is counted, so the thresholds and payouts
        // asserted below are those of that setting.
        GameManager.Instance._difficulty = Difficulty.Normal;
        MobsCollectionController bestiary = MobsCollectionController.MobsCollection;
        // The bestiary menu is saved as enabled before any kill is registered.
        ESAsync.Save("MobsMenuEnabled", true);
        int coins = GameManager.Instance.currentCoins;

        // Twenty-nine kills leave the slime hidden and the thirtieth reveals it. The thirty-first
        // still counts, giving 31 both in the controller and under the enemy's own save key. The
        // 250 coins are still paid only once.
        for (int i = 0; i < 29; i++) bestiary.RegisterEnemyKill("HR.AcidSlime");
        Assert.False(bestiary.IsEnemyVisible("HR.AcidSlime"));
        bestiary.RegisterEnemyKill("HR.AcidSlime");
        bestiary.RegisterEnemyKill("HR.AcidSlime");

        Assert.Equal(31, bestiary.GetEnemyKills("HR.AcidSlime"));
        Assert.Equal(31, ESAsync.Load("HR.AcidSlime", 0));
        Assert.True(bestiary.IsEnemyVisible("HR.AcidSlime"));
        Assert.Equal(coins + 250, GameManager.Instance.currentCoins);
        // One visible enemy gives 20 percent of the collection. After the phoenix and the robot
        // are added, three visible enemies give 60.
        Assert.Equal(20f, bestiary.GetCollectionPercentage());
        // A tenth of a second lets the reward spawn its two CoinItem objects and lets the quest
        // notice show the enemy's key.
        Engine.Run(0.1f);
        Assert.Equal(2, Object.FindObjectsOfType<CoinItem>(true).Length);
        Assert.Contains("HR.AcidSlime", Hud<TextMeshProUGUI>("Quest notice").text);

        // Quest3 at stage 3, the crystal arrow withheld and NumberOfJumps set to one are the state
        // the next kills are checked against. In that state they move Quest3 to stage 4 and set
        // both global challenge flags.
        ESAsync.Save("Quest.Quest3", 3);
        KingVariables._bowController.crystalArrowPermitted = false;
        KingVariables._characterJump.NumberOfJumps = 1;
        bestiary.RegisterEnemyKill("TF.Phoenix");
        bestiary.RegisterEnemyKill("CL.Robot");
        bestiary.RegisterEnemyKill("CL.Robot");

        Assert.Equal(1, bestiary.GetEnemyKills("CL.Robot"));
        Assert.Equal(60f, bestiary.GetCollectionPercentage());
        Assert.Equal(4, ESAsync.Load("Quest.Quest3", 0));
        Assert.True(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatPhoenixWithoutTeleportArrow, false));
        Assert.True(ESAsync.LoadGlobal(AchievementConstants.Challenges.DefeatRobotWithoutDoubleJump, false));
        // A boss stays at one kill and pays on its first kill only.
        Assert.Equal(coins + 250 + 2 * 2000, GameManager.Instance.currentCoins);
    }

    [Fact]
    public void AFlowchartBlockSetsAndGetsAQuestStageAndShowsItsPopUp()
    {
        // The Reward block is built by hand with three commands and run by name. It sets Quest29
        // to stage 3, reads that stage back into an IntegerVariable, then raises the Done pop-up.
        World.InLevel();
        var story = new GameObject("Story");
        var stage = story.AddComponent<IntegerVariable>();
        var block = story.AddComponent<Block>();
        block.BlockName = "Reward";
        block.CommandList.Add(story.AddComponent<SetQuestStage>().With("questId", QuestId.Quest29).With("stage", 3));
        block.CommandList.Add(story.AddComponent<GetQuestStage>().With("questId", QuestId.Quest29).With("storeVariable", stage));
        block.CommandList.Add(story.AddComponent<LaunchQuestPopUp>().With("questId", QuestId.Quest29)
            .With("questNewUpdatedDone", QuestManager.QuestNewUpdatedDone.Done));
        Flowchart flowchart = story.AddComponent<Flowchart>();
        int coins = GameManager.Instance.currentCoins;

        Assert.True(flowchart.ExecuteBlock("Reward"));
        // One step is enough for the block to finish. By then the stage has also paid 2000 coins
        // and the notice shows the quest's done text.
        Engine.Step();

        Assert.Equal(3, stage.Value);
        Assert.Equal(coins + 2000, GameManager.Instance.currentCoins);
        Assert.Equal("Quest.Done: El Filo del Maestro", Hud<TextMeshProUGUI>("Quest notice").text);
        Assert.False(block.IsExecuting());
        // ExecuteBlock returns false for a block name the flowchart does not have.
        Assert.False(flowchart.ExecuteBlock("Missing"));
    }

    [Fact]
    public void FlowchartCommandsCarryValuesBetweenTheSaveAndTheirVariables()
    {
        // The Load block runs four commands against the save. It loads coins into an integer,
        // saves the flag to Gate.Open, loads Lever.Pulled back into the same flag, and loads the
        // soul state into a boolean.
        World.InLevel();
        var story = new GameObject("Story");
        var coins = story.AddComponent<IntegerVariable>();
        coins.Value = 7;
        var flag = story.AddComponent<BooleanVariable>();
        var soul = story.AddComponent<BooleanVariable>();
        var block = story.AddComponent<Block>();
        block.BlockName = "Load";
        block.CommandList.Add(story.AddComponent<LoadCoinsES3>().With("ES3VariableName", "Chest.Coins").With("storeVariable", coins));
        block.CommandList.Add(story.AddComponent<SaveFungusVariableES3>().With("ES3VariableName", "Gate.Open").With("updateVariable", flag));
        block.CommandList.Add(story.AddComponent<LoadFungusVariableES3>().With("ES3VariableName", "Lever.Pulled").With("storeVariable", flag));
        block.CommandList.Add(story.AddComponent<LoadHasSoul>().With("storeVariable", soul));
        Flowchart flowchart = story.AddComponent<Flowchart>();

        // The flag is true before the first run, so Gate.Open is saved true. Chest.Coins and
        // Lever.Pulled have not been saved in this test yet, so the coins keep 7 and the flag
        // stays true.
        flag.Value = true;
        flowchart.ExecuteBlock("Load");
        Assert.Equal(7, coins.Value);
        Assert.True(ESAsync.Load("Gate.Open", false));
        Assert.True(flag.Value);
        Assert.True(soul.Value);

        // After both keys are saved, the same block loads 40 coins and a false flag, so every run
        // reads the save again.
        ESAsync.Save("Chest.Coins", 40);
        ESAsync.Save("Lever.Pulled", false);
        flowchart.ExecuteBlock("Load");
        Assert.Equal(40, coins.Value);
        Assert.False(flag.Value);
    }

    [Fact]
    public void TheEndScreenShowsTheStatisticsOfTheSlot()
    {
        // Slot 1's statistics are saved before the credits scene loads. Its texts are then
        // collected by object name.
        World.Start(1);
        ESAsync.Save("nPercent", 0.42f);
        ESAsync.Save("Progress.deathCounter", 7);
        ESAsync.Save("HitsRecieved", 30);
        // 90061 seconds is 25 hours, 1 minute and 1 second, shown as 25:01:01, so the hours do not
        // wrap at 24. The 0.42 saved above is shown as 42%.
        ESAsync.Save("Progress.timePlayed", 90061);

        SceneManager.LoadScene(Scenes.Credits);
        Engine.Step();

        var texts = Object.FindObjectsOfType<TextMeshProUGUI>().ToDictionary(t => t.name, t => t.text);
        Assert.Equal("42%", texts["Percent"]);
        Assert.Equal("7", texts["Deaths"]);
        Assert.Equal("30", texts["Hits"]);
        Assert.Equal("25:01:01", texts["Time"]);
    }

    [Fact]
    public void TheHudShowsSecretsPotionsAndTheDarkShieldCooldown()
    {
        // The maximum potion loads are saved before the level loads, and the live skill values are
        // set after it. A single step then lets the HUD read them.
        World.Start(1);
        ESAsync.Save("PotionMaxLoads", 2);
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
        GameManager.Instance.currentSecrets = 3;
        SkillController skills = KingVariables._skillController;
        skills.potionMaxLoads = 2;
        skills.potionCurrentLoads = 1;
        skills.darkShieldAllowed = true;
        Engine.Step();

        // Secrets are shown as the current count over a total of 16.
        Assert.Equal("3 / 16", Hud<TextMeshProUGUI>("Secrets").text);
        // Three potion slots are read. The two for a maximum of two loads are active and the third
        // is hidden. Only the first is On, for the one current load.
        Animator[] potions = Enumerable.Range(0, 3).Select(i => Hud<Animator>("Potion " + i)).ToArray();
        Assert.Equal(new[] { true, true, false }, potions.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, potions.Take(2).Select(p => p.GetBool("On")));

        Image cooldown = Hud<Image>("Dark shield cooldown");
        Assert.True(cooldown.gameObject.activeSelf);
        // Raise invokes the controller's non-public event fields as the shield's own code would.
        // Using the shield empties the cooldown fill. A 1 s cooldown fills it to about half at 0.5
        // s and fully by 1.1 s.
        Raise(skills, "darkShieldUsed");
        Assert.Equal(0f, cooldown.fillAmount);
        Raise(skills, "darkShieldStartCooldown", 1f);
        Engine.Run(0.5f);
        Assert.InRange(cooldown.fillAmount, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.Equal(1f, cooldown.fillAmount);

        // Acquiring the parry shield perk turns the cooldown image red. Disallowing the dark
        // shield hides the image.
        KingPerks.AcquirePerk(KingPerks.PerkId.ParryShield);
        Engine.Step();
        Assert.Equal(new Color(1, 0, 0), cooldown.color);
        skills.darkShieldAllowed = false;
        Engine.Step();
        Assert.False(cooldown.gameObject.activeSelf);
    }

    /// <summary>The level's item pop-up, with the texts of a localization file.</summary>
    private static ItemObtainedInfoText ObtainedItems(string texts)
    {
        // Before the level loads, a handler adds a Localization object whose CSV has Key,
        // Description and Standard columns. It holds Bow, Key and any rows the caller passes. The
        // handler is never removed, so it also runs on any later scene load in the same test.
        World.Start(1);
        SceneManager.sceneLoaded += (scene, mode) => new GameObject("Localization").AddComponent<Localization>()
            .With("localizationFile", new TextAsset("Key,Description,Standard\nItem.Bow,,Bow\nItem.Key,,Key\n" + texts));
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
        return Object.FindObjectOfType<ItemObtainedInfoText>();
    }

    [Fact]
    public void ObtainedItemsAreTypedOneAfterAnother()
    {
        // Two items are queued at once. The first is typed letter by letter and is complete by 0.7
        // s. The panel status then goes to 1 and back to 0 as the panel closes, and only after
        // that is the second item typed.
        ItemObtainedInfoText items = ObtainedItems("Item.Obtained,,obtained\n");
        TextMeshProUGUI text = Hud<TextMeshProUGUI>("Text");
        Animator panel = Hud<Animator>("Item obtained");

        items.ItemObtainedText("Bow");
        items.ObtainedText("Key");
        Engine.Run(0.2f);
        Assert.StartsWith("<color=\"yellow\">\"B", text.text);
        Engine.Run(0.5f);
        Assert.Equal("<color=\"yellow\">\"Bow\" obtained", text.text);
        Engine.Run(1.1f);
        Assert.Equal(1, panel.GetInteger("status"));
        Engine.Run(2f);
        Assert.Equal(0, panel.GetInteger("status"));
        Assert.StartsWith("<color=\"yellow\">\"K", text.text);
    }

    [Fact]
    public void AnItemIsShownWithoutTheObtainedTextWhereTheLanguageHasNone()
    {
        // With no Item.Obtained row, items are still shown in turn; by 4 s the second item has
        // started.
        ItemObtainedInfoText items = ObtainedItems("");

        items.ItemObtainedText("Bow");
        items.ItemObtainedText("Key");
        Engine.Run(4f);
        Assert.StartsWith("<color=\"yellow\">\"K", Hud<TextMeshProUGUI>("Text").text);
    }

    /// <summary>Raises the event as the dark shield's own code would.</summary>
    private static void Raise(SkillController skills, string eventName, params object[] arguments) =>
        ((Delegate)typeof(SkillController).GetField(eventName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(skills)).DynamicInvoke(arguments);
}
