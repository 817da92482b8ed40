/*
 * Drives the King in a live level, through the engine's stepping, to check healing, the blood
 * resource and its loads, spawner drops, coin and pebble pickups with levelling, and the minion's
 * arrow display. Each test first calls Level, which sets up the level and returns the King's
 * healing component. State then flows through the static KingVariables, GameManager and saved keys
 * that the asserts read back. The held heal button is released in finally blocks, so that a
 * failing assert does not leave it down for the next test.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class KingTests : EngineTest
{
    /// <summary>
    /// Must come first in each test, because KingVariables is read only after World.InLevel has set
    /// up the level.
    /// </summary>
    private static CharacterHealing Level()
    {
        World.InLevel();
        return KingVariables._theKing.GetComponent<CharacterHealing>();
    }

    /// <summary>
    /// The button stays in the given state across every later frame until this is called again, so
    /// each true needs a matching false.
    /// </summary>
    private static void HoldHeal(bool held) => ReInput.players.GetPlayer(0).SetButton(InputControls.L_Action, held);

    [Fact]
    public void TheKingHealsFromAStoredLoadWhileHeStandsStillAndHoldsHeal()
    {
        CharacterHealing healing = Level();
        healing.CurrentHealingLoads = 1;
        KingVariables._health.CurrentHealth = 4;

        HoldHeal(true);
        try
        {
            // A heal takes more than 0.4 s. Health is still 4 at that point, and by 0.7 s one
            // stored load has restored 3 points, to 7.
            Engine.Run(0.4f);
            Assert.Equal(4, KingVariables._health.CurrentHealth);
            Engine.Run(0.3f);
        }
        finally
        {
            HoldHeal(false);
        }

        Assert.Equal(7, KingVariables._health.CurrentHealth);
        Assert.Equal(0, healing.CurrentHealingLoads);
        // The spent load and the heal count are both saved, and the camera shake plays the
        // HealShake preset.
        Assert.Equal(0, ESAsync.Load("CharacterHealing.CurrentLoads", -1));
        Assert.Equal(1, ESAsync.Load("Progress.healCounter", 0));
        Assert.Equal("HealShake", ProCamera2DShake.Instance.LastPreset);
    }

    [Fact]
    public void TheDoctorSpendsTheFullBarOnOneHealWhenLessThanAHealIsMissing()
    {
        CharacterHealing healing = Level();
        // With TheDoctor owned and only one point of health missing, the heal draws its cost from
        // the resource bar instead of a stored load. Health reaches 10, the resource drops from
        // 100 to 0, and all three loads remain.
        KingPerks.AcquirePerk(KingPerks.PerkId.TheDoctor);
        healing.CurrentHealingLoads = 3;
        healing.CurrentHealingResource = 100f;
        KingVariables._health.CurrentHealth = 9;

        HoldHeal(true);
        try
        {
            Engine.Run(0.7f);
        }
        finally
        {
            HoldHeal(false);
        }

        Assert.Equal(10, KingVariables._health.CurrentHealth);
        Assert.Equal(0f, healing.CurrentHealingResource);
        Assert.Equal(3, healing.CurrentHealingLoads);
    }

    [Fact]
    public void ACastIsCancelledByReleasingHealAndNeedsFootingAndTheResource()
    {
        CharacterHealing healing = Level();
        KingVariables._health.CurrentHealth = 4;
        HoldHeal(true);
        try
        {
            // With no load stored, holding heal for 0.6 s heals nothing.
            Engine.Run(0.6f);
            Assert.Equal(4, KingVariables._health.CurrentHealth);

            healing.CurrentHealingLoads = 1;
            // The 0.2 s of holding is released before a heal can land. The fresh 0.6 s hold after
            // the pause is also asserted not to heal.
            Engine.Run(0.2f);
            HoldHeal(false);
            Engine.Run(0.5f);
            HoldHeal(true);
            Engine.Run(0.6f);
            Assert.Equal(4, KingVariables._health.CurrentHealth);

            // Not while he aims his bow.
            HoldHeal(false);
            KingVariables._bowController.IsAiming = true;
            Engine.Run(1.1f);
            HoldHeal(true);
            Engine.Run(0.7f);
            Assert.Equal(4, KingVariables._health.CurrentHealth);
            KingVariables._bowController.IsAiming = false;

            HoldHeal(false);
            // Removing the platform takes away his footing, and the 1.1 s released gaps keep each
            // attempt apart from the last. After all three blocked attempts the single load is
            // still unspent.
            Object.Destroy(GameObject.Find("Platform"));
            Engine.Run(1.1f);
            HoldHeal(true);
            Engine.Run(0.7f);
            Assert.Equal(4, KingVariables._health.CurrentHealth);
            Assert.Equal(1, healing.CurrentHealingLoads);
        }
        finally
        {
            HoldHeal(false);
        }
    }

    [Fact]
    public void TheBloodResourceFillsIntoLoadsAndIsSpentAcrossThem()
    {
        CharacterHealing healing = Level();

        // Setting 250 spills into loads of 100 units each, giving two full loads with 50 left in
        // the bar.
        healing.CurrentHealingResource = 250f;
        Assert.Equal(2, healing.CurrentHealingLoads);
        Assert.Equal(50f, healing.CurrentHealingResource);
        // Picking up shards is blocked right after the change and allowed again within 0.6 s.
        Assert.False(healing.CanPickShards);
        Engine.Run(0.6f);
        Assert.True(healing.CanPickShards);

        // 300 is more than the 2 × 100 + 50 = 250 held. Spending 150 folds both loads back into
        // the pool, leaving 250 - 150 = 100 and no loads. Spending those 100 empties it, and any
        // further spend then fails.
        Assert.False(healing.HaveEnough(300f));
        Assert.True(healing.ConsumeHealingResource(150f));
        Assert.Equal(0, healing.CurrentHealingLoads);
        Assert.Equal(100f, healing.CurrentHealingResource);
        Assert.True(healing.ConsumeHealingResource(100f));
        Assert.Equal(0, healing.CurrentHealingLoads);
        Assert.False(healing.ConsumeHealingResource(1f));

        // The blood rate is shared static state, so it is reset to zero in finally. One second at
        // 4 per second adds 4 units, and the 4 to 5 range allows for frame timing.
        KingVariables._totalBloodPerSecond = 4f;
        try
        {
            Engine.Run(1f);
        }
        finally
        {
            KingVariables._totalBloodPerSecond = 0f;
        }
        Assert.InRange(healing.CurrentHealingResource, 4f, 5f);

        healing.CurrentHealingLoads = 2;
        // Breaking the loads clears them at once. Over 0.6 s the bar then loses 2 more units, and
        // the healing HUD's animator gets FallBlood set.
        healing.BrokenLoads = true;
        Assert.Equal(0, healing.CurrentHealingLoads);
        float blood = healing.CurrentHealingResource;
        Engine.Run(0.6f);
        Assert.Equal(blood - 2f, healing.CurrentHealingResource);
        Assert.True(Object.FindObjectOfType<HealingAbilityHUD>().GetComponent<Animator>().GetBool("FallBlood"));
    }

    [Fact]
    public void TheSpawnerSplitsDarkMatterAndCoinsOverItsPointsAndWaves()
    {
        Level();
        DarkMatterSpawner spawner = KingVariables._darkMatterSpawner;

        // Only 4 pebbles exist after 0.2 s, so each of the 2 waves drops 4. The eight pebbles
        // share 100 as 12 each, 100 / 8 = 12.5 without its fraction, and the 30 coins come out as
        // 6 of 5. The zero-amount call is expected to add no pebbles.
        spawner.SpawnDarkMatter(100, 2);
        spawner.SpawnCoins(30, 3);
        spawner.SpawnDarkMatter(0, 2);
        Engine.Run(0.2f);
        Assert.Equal(4, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Length);
        Engine.Run(0.6f);

        Assert.Equal(Enumerable.Repeat(12, 8), Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Select(p => p.value));
        Assert.Equal(Enumerable.Repeat(5, 6), Object.FindObjectsOfType<CoinItem>(true).Select(c => c.value));
    }

    [Fact]
    public void ACoinIsDrawnToTheKingAfterTheMagnetDelayAndPaysItsValue()
    {
        Level();
        GameManager.Instance.currentCoins = 10;
        CoinItem coin = Object.Instantiate(Scenes.CoinPrefab(), new Vector3(3, 1), Quaternion.identity);
        coin.value = 25;

        // The coin stays put through the 0.4 s magnet delay, then reaches the King within a
        // second, deactivates and adds its 25 to the 10 held.
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(3, 1), coin.transform.position);
        Engine.Run(1f);

        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(35, GameManager.Instance.currentCoins);

        // A coin 12 units away is out of the magnet's reach and stays where it spawned.
        CoinItem far = Object.Instantiate(Scenes.CoinPrefab(), new Vector3(12, 1), Quaternion.identity);
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(12, 1), far.transform.position);
    }

    [Fact]
    public void APebbleFliesOutHomesInAndLevelsTheKingUp()
    {
        Level();
        GameManager manager = GameManager.Instance;
        manager.currentDarkMatter = 1000;
        manager.currentPlayerLevel = 3;
        KingVariables._health.CurrentHealth = 2;
        DarkMatterPebbleItem pebble = Object.Instantiate(Scenes.PebblePrefab(), new Vector3(-4, 6), Quaternion.identity);
        pebble.value = 100;

        // The pebble first flies about 3 units out from its spawn point before homing in. Stepping
        // frame by frame stops as soon as it deactivates, and the 200-frame cap keeps the loop
        // bounded.
        Engine.Run(0.6f);
        Assert.Equal(3f, Vector3.Distance(new Vector3(-4, 6), pebble.transform.position), 1);
        for (int frame = 0; frame < 200 && pebble.gameObject.activeSelf; frame++) Engine.Step();

        Assert.False(pebble.gameObject.activeSelf);
        Animator hud = Object.FindObjectOfType<DarkMatterHUD>().GetComponent<Animator>();
        Assert.True(hud.GetBool("LevelUp"));
        // 1000 + 100 = 1100 dark matter. Reaching level 4 leaves 40, so that level cost 1060. The
        // next requirement is 1060 raised to 1 + 5/25 = 1.2, cut to an int. The level-up also
        // grants one ability point, fills health and saves the level, and the HUD flag clears
        // within 0.3 s.
        Assert.Equal(40, manager.currentDarkMatter);
        Assert.Equal(4, manager.currentPlayerLevel);
        Assert.Equal(1, manager.currentAbilityPoints);
        Assert.Equal((int)Mathf.Pow(1060, 1f + 5 / 25f), manager.requiredDarkMatter);
        Assert.Equal(KingVariables._health.MaximumHealth, KingVariables._health.CurrentHealth);
        Assert.Equal(4, ESAsync.Load("DarkMatter.CurrentPlayerLevel", 0));
        Engine.Run(0.3f);
        Assert.False(hud.GetBool("LevelUp"));
    }

    [Fact]
    public void TheMinionShowsEachRechargedArrowSlotWithTheKindOfArrowSelected()
    {
        Level();
        GameObject minion = Scenes.Asleep("Minion arrows");
        var arrows = new Animator[3];
        for (int i = 0; i < arrows.Length; i++)
        {
            var slot = new GameObject("Arrow " + i);
            slot.transform.SetParent(minion.transform, false);
            arrows[i] = slot.AddComponent<Animator>();
        }
        // The three slot animators are handed to the component under the name arrowsAnimators
        // before the minion is woken.
        minion.AddComponent<KingMinionArrows>().With("arrowsAnimators", arrows);
        BowController bow = KingVariables._bowController;
        // With two cooldowns, only the first of the three slots is expected to be visible.
        bow.CoolDowns = new[] { 1f, 0.4f };
        minion.SetActive(true);

        // Each call steps one frame and reads the kind shown in the first slot. Every later state
        // stays set when the next one is added, so each later state wins over the earlier ones:
        // dark arrow 3, selected index 1 gives 1, GhostArrow 4, and a blood arrow being taken 2.
        // Being inside the dark hides the slot altogether.
        int Arrow()
        {
            Engine.Step();
            return arrows[0].GetInteger("arrow");
        }
        Assert.Equal(0, Arrow());
        Assert.Equal(new[] { true, false, false }, arrows.Select(a => a.GetBool("visible")));
        bow.CanUseDarkArrow = true;
        Assert.Equal(3, Arrow());
        bow.SelectedArrowIndex = 1;
        Assert.Equal(1, Arrow());
        KingPerks.AcquirePerk(KingPerks.PerkId.GhostArrow);
        Assert.Equal(4, Arrow());
        bow._gettingBloodArrow = true;
        Assert.Equal(2, Arrow());
        bow.InsideDark = true;
        Engine.Step();
        Assert.False(arrows[0].GetBool("visible"));
    }
}
