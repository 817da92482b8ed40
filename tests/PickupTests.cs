/*
 * Tests for pickups and the reward scripts around them, run in a level built by World.InLevel
 * where the King stands. Pickup<T> places an inactive trigger item, and Wake activates it and
 * gives it 0.1 s. An item that has deactivated itself counts as picked, so one still active was
 * refused. The assertions read the King's components through KingVariables, GameManager totals and
 * the values written with ESAsync. Tests that need a HUD, a story flowchart or effect prefabs
 * build those objects before waking the item.
 */
using System.Linq;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PickupTests : EngineTest
{
    /// <summary>A pickup of the level at (x, 1), asleep: a trigger that the King's box can touch.</summary>
    private static T Pickup<T>(float x, float y = 1f) where T : PickableItem
    {
        GameObject item = Scenes.Asleep(typeof(T).Name, x, y);
        var box = item.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        return item.AddComponent<T>();
    }

    /// <summary>
    /// Picks happen during this 0.1 s, so assertions right after Wake see their effects.
    /// </summary>
    private static void Wake(Component component)
    {
        component.gameObject.SetActive(true);
        Engine.Run(0.1f);
    }

    private static bool Picked(Component item) => !item.gameObject.activeSelf;

    [Fact]
    public void PickupsGiveTheKingTheirGoodsWhenHeTouchesThem()
    {
        World.InLevel();
        GameManager manager = GameManager.Instance;
        var darkMatter = Pickup<DarkMatter>(0);
        var tear = Pickup<HealingTearItem>(0);
        var heart = Pickup<HeartPieceItem>(0);
        var arrow = Pickup<BowOneMoreShotItem>(0);
        arrow.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 0, 0);
        var soul = Pickup<CharacterSoulItem>(0);
        var orbs = Pickup<UnlockOrbs>(0);
        // The soul flag is cleared first, so the soul pickup can be seen setting it.
        KingVariables._characterSoul.With("hasSoul", false);
        int maxHealth = KingVariables._health.MaximumHealth;

        foreach (PickableItem item in new PickableItem[] { darkMatter, tear, heart, arrow, soul, orbs }) Wake(item);

        Assert.All(new PickableItem[] { darkMatter, tear, heart, arrow, soul, orbs }, item => Assert.True(Picked(item)));
        Assert.Equal(1, manager.darkMaterials);
        Assert.Equal(1, ESAsync.Load("darkMaterials", 0));
        Assert.Equal(4, KingVariables._characterHealing.MaxHealingLoads);
        Assert.Equal(4, ESAsync.Load("CharacterHealing.MaxLoads", 0));
        Assert.Equal(1, KingVariables._healthController.CurrentHeartPieces);
        Assert.Equal(2, KingVariables._bowController.ShotAmount);
        Assert.True(KingVariables._characterSoul.HasSoul);

        // Together with the first heart piece, four pieces raise MaximumHealth by 10.
        for (int i = 0; i < 3; i++) Wake(Pickup<HeartPieceItem>(0));
        Assert.Equal(maxHealth + 10, KingVariables._health.MaximumHealth);
    }

    [Fact]
    public void AnArrowPickupCyclesItsHue()
    {
        World.InLevel();
        var arrow = Pickup<BowOneMoreShotItem>(30);
        SpriteRenderer sprite = arrow.gameObject.AddComponent<SpriteRenderer>();
        // Starting hue 0.5 reaches about 0.55 after 0.1 s.
        sprite.color = Color.HSVToRGB(0.5f, 1f, 1f);
        arrow.gameObject.SetActive(true);

        Engine.Run(0.1f);

        Color.RGBToHSV(sprite.color, out float hue, out _, out _);
        Assert.Equal(0.55f, hue, 3);
    }

    [Fact]
    public void ACoinIsDrawnFromTwiceAsFarWithTheMegaMagnet()
    {
        World.InLevel();
        GameManager.Instance.currentCoins = 0;
        CoinItem coin = Object.Instantiate(Scenes.CoinPrefab(), new Vector3(8, 1), Quaternion.identity);
        coin.value = 10;

        // Without the perk, the coin at x 8 does not move in 1.5 s. With MegaMagnet it is drawn in
        // and collected for its value of 10.
        Engine.Run(1.5f);
        Assert.Equal(new Vector3(8, 1), coin.transform.position);

        KingPerks.AcquirePerk(KingPerks.PerkId.MegaMagnet);
        Engine.Run(1.5f);
        Assert.True(Picked(coin));
        Assert.Equal(10, GameManager.Instance.currentCoins);
    }

    [Fact]
    public void APickAddsOneLoadOnlyBelowTheMaximumAndTheHudLightsTheNewPotion()
    {
        World.InLevel();
        Scripts.Controller.SkillController skills = KingVariables._skillController;
        // The King starts with one potion slot and no potions.
        Assert.Equal((1, 0), (skills.potionMaxLoads, skills.potionCurrentLoads));
        var potion = Pickup<PotionItem>(0);
        Wake(potion);
        Animator firstPotion = Object.FindObjectsOfType<Animator>(true).First(a => a.name == "Potion 0");
        Assert.True(Picked(potion) && firstPotion.GetBool("On"));
        Assert.Equal(1, skills.potionCurrentLoads);
        var second = Pickup<PotionItem>(0);
        Wake(second);
        // The second potion is refused at the maximum and stays in place.
        Assert.False(Picked(second));
        Assert.Equal(1, skills.potionCurrentLoads);

        // With one of two portal loads, the first portal item fills the last load and the next one
        // is refused.
        skills.darkPortalMaxLoads = 2;
        skills.darkPortalCurrentLoads = 1;
        var portal = Pickup<DarkPortalItem>(0);
        Wake(portal);
        Assert.Equal(2, skills.darkPortalCurrentLoads);
        var fullPortal = Pickup<DarkPortalItem>(0);
        Wake(fullPortal);
        Assert.False(Picked(fullPortal));
    }

    [Fact]
    public void AShardFliesToTheKingOnlyWhileHisHealingIsNotFull()
    {
        World.InLevel();
        CharacterHealing healing = KingVariables._characterHealing;
        // Healing starts with 3 loads and a resource of 100.
        healing.CurrentHealingLoads = 3;
        healing.CurrentHealingResource = 100f;
        Engine.Run(0.6f);
        HealingShardItem Shard()
        {
            var shard = Pickup<HealingShardItem>(3).With("healingResourceAmount", 25).With("magnetMinDistance", 5f).With("magnetSpeed", 10f);
            // The shard is a solid body with gravity 0, so only the magnet moves it.
            shard.GetComponent<BoxCollider2D>().isTrigger = false;
            shard.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            return shard;
        }
        KingVariables._characterMagnetItems.MagnetHealingBlood = true;

        HealingShardItem refused = Shard();
        Wake(refused);
        Engine.Run(1f);
        // While healing is full the shard stays at (3, 1).
        Assert.Equal(new Vector3(3, 1), refused.transform.position);

        healing.ConsumeHealingResource(40f);
        Engine.Run(1.5f);
        Assert.True(Picked(refused));
        // The resource drops 100 - 40 = 60. The shard is then drawn in and adds 25, giving 85.
        Assert.Equal(85f, healing.CurrentHealingResource);
    }

    [Fact]
    public void AnAbilityPointComesAfterTheHudsLevelUp()
    {
        World.InLevel();
        GameManager.Instance.currentAbilityPoints = 0;
        var fake = Pickup<SkillPointItem>(0);
        // A fake pick grants no ability point.
        fake.fakePick = true;
        Wake(fake);
        Engine.Run(1f);
        Assert.Equal(0, GameManager.Instance.currentAbilityPoints);

        Wake(Pickup<SkillPointItem>(0));
        Animator hud = Object.FindObjectOfType<DarkMatterHUD>().GetComponent<Animator>();
        Assert.True(hud.GetBool("Show") && hud.GetBool("LevelUp"));
        // The point is counted only after the HUD's level-up, 0.8 s after the pick.
        Engine.Run(0.8f);

        Assert.Equal(1, GameManager.Instance.currentAbilityPoints);
        Assert.Equal(1, ESAsync.Load("DarkMatter.CurrentAbilityPoints", 0));
        Assert.Equal(1, ESAsync.Load("TotalAbilityPointsPicked", 0));
    }

    [Fact]
    public void PowerUpsUnlockFreezeTheKingForTheirPoseThenRunTheStory()
    {
        World.InLevel();
        var story = new GameObject("Story");
        // A Fungus story whose "Init" block loads the saved "GotWallJump" flag into a
        // BooleanVariable. That variable shows when the story has run.
        var init = story.AddComponent<Block>();
        init.BlockName = "Init";
        var saved = story.AddComponent<BooleanVariable>();
        init.CommandList.Add(story.AddComponent<LoadFungusVariableES3>().With("ES3VariableName", "GotWallJump").With("storeVariable", saved));
        Flowchart flowchart = story.AddComponent<Flowchart>();
        GotWallJump wallJump = Pickup<GotWallJump>(0).With("_flowchart", flowchart).With("_sprite", new GameObject("Power-up sprite"));
        wallJump.gameObject.AddComponent<FreezeKingScript>();
        // The item stays active after the pick, so Picked is not used for it.
        wallJump.With("disableObjectOnPick", false);
        MMFeedbacks pose = KingVariables._theKing.GetComponentsInChildren<MMFeedbacks>().First(f => f.name == "FBPowerUp");

        Wake(wallJump);

        // The ability is saved and unlocked at once, while the King is held for the pose. Control,
        // gravity and the "PowerUp" animation are off, and FBPowerUp has played once.
        Assert.True(ESAsync.Load("HaveWallJump", false));
        Assert.True(KingVariables._characterWalljump.AbilityPermitted && KingVariables._characterWallClinging.AbilityPermitted);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingVariables._Character.ConditionState.CurrentState);
        Assert.False(KingVariables._corgiController.GravityIsActive);
        Assert.True(KingVariables._kingAnimator.GetBool("PowerUp"));
        Assert.Equal(1, pose.PlayCount);
        // The story has not run yet. After 6.3 s the King is free again and the loaded flag is
        // true.
        Assert.False(saved.Value);
        Engine.Run(6.3f);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingVariables._Character.ConditionState.CurrentState);
        Assert.True(KingVariables._corgiController.GravityIsActive);
        Assert.False(KingVariables._kingAnimator.GetBool("PowerUp"));
        Assert.True(saved.Value);

        GotWeaponItem weapon = Pickup<GotWeaponItem>(0).With("_sprite", new GameObject("Weapon sprite")).With("_variableToSave", "GotKatana");
        weapon.gameObject.AddComponent<FreezeKingScript>();
        weapon.With("disableObjectOnPick", false);
        Wake(weapon);
        // The weapon saves its own key "GotKatana" right away and also frees the King after 6.3 s.
        Assert.True(ESAsync.Load("GotKatana", false));
        Engine.Run(6.3f);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingVariables._Character.ConditionState.CurrentState);
    }

    [Fact]
    public void DarkMatterAbsorbFliesToTheKingAndVanishesThere()
    {
        World.InLevel();
        var absorb = new GameObject("Absorb").AddComponent<DarkMatterAbsorb>();
        absorb.transform.position = new Vector3(10, 8);

        Engine.Run(0.5f);
        // The absorb effect stays still until StartNow, then reaches the King and is destroyed
        // within 2 s.
        Assert.Equal(new Vector3(10, 8), absorb.transform.position);
        absorb.StartNow();
        Engine.Run(2f);

        Assert.True(absorb == null);
    }

    [Fact]
    public void AnEnemysDeathRewardGivesDarkMatterAndPebbles()
    {
        World.InLevel();
        GameObject fx = Engine.NewPrefab("Absorb fx");
        fx.AddComponent<DarkMatterAbsorb>();
        GameObject enemy = Scenes.Asleep("Enemy", 12, 1);
        var reward = enemy.AddComponent<DarkMatterOnDeath>();
        reward.darkMatterToAdd = 5;
        // With the lowest and highest equal, exactly 2 pebbles drop.
        reward.lowestPebblesToAdd = 2;
        reward.highestPebblesToAdd = 2;
        reward.darkMatterAbsorb = fx;
        enemy.SetActive(true);
        Engine.Step();

        reward.AddDarkMatterOnDeath();

        // The absorb effect is spawned at the enemy, (12, 1).
        Assert.Equal(new Vector3(12, 1), Object.FindObjectOfType<DarkMatterAbsorb>().transform.position);
        Assert.Equal(5, GameManager.Instance.darkMaterials);
        Assert.Equal(2, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Length);
    }

    [Fact]
    public void AChestDropsCoinsFromItsRangeUpwards()
    {
        World.InLevel();
        GameObject chest = Scenes.Asleep("Chest", 20, 1);
        // The chest is parented under a holder before waking.
        chest.transform.SetParent(new GameObject("Chest holder").transform);
        chest.AddComponent<DropCoinsMethod>().With("coinItemPrefab", Scenes.CoinPrefab())
            .With("dropChancePercent", 100f).With("dropAmountRange", new Vector2(4, 4));
        chest.SetActive(true);

        chest.GetComponent<DropCoinsMethod>().Drop();
        Engine.Run(0.2f);

        CoinItem[] coins = Object.FindObjectsOfType<CoinItem>();
        Assert.Equal(4, coins.Length);
        // After 0.2 s every coin is moving upward.
        Assert.All(coins, coin => Assert.True(coin.GetComponent<Rigidbody2D>().velocity.y > 0));
    }

    [Fact]
    public void ADyingEnemyDropsCoinsByTierAndZoneAndPebblesByHealth()
    {
        World.InLevel();
        GameManager.Instance._difficulty = Difficulty.Normal;
        // Level 6 for the current scene, together with Normal difficulty, gives this enemy 6 to 8
        // coins.
        GameManager.Instance.With("_sceneConfigs", new[] { new SceneConfig { sceneName = Scenes.Level, zoneLevel = 6 } });
        GameObject enemy = Scenes.Asleep("Bronze enemy", 15, 1);
        Health health = enemy.AddComponent<Health>();
        health.MaximumHealth = 100;
        enemy.AddComponent<DropCoinsOnDeath>().With("coinItemPrefab", Scenes.CoinPrefab());
        enemy.AddComponent<DropDarkMatterOnDeath>().With("darkMatterPrefab", Scenes.PebblePrefab()).With("pebblesAmountRange", new Vector2(3, 3));
        enemy.SetActive(true);
        Engine.Step();

        health.Kill();
        Engine.Run(0.3f);

        Assert.True(enemy == null);
        Assert.InRange(Object.FindObjectsOfType<CoinItem>(true).Length, 6, 8);
        // Three pebbles share the 100 health as 33 each, 100 / 3 rounded down.
        Assert.Equal(new[] { 33, 33, 33 }, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Select(p => p.value));

        // With hasSoul off, the slime's death leaves the pebble count at 3.
        KingVariables._characterSoul.With("hasSoul", false);
        GameObject slime = Scenes.Asleep("Slime", 15, 1);
        Health slimeHealth = slime.AddComponent<Health>();
        slime.AddComponent<DropDarkMatterOnDeath>().With("darkMatterPrefab", Scenes.PebblePrefab()).With("pebblesAmountRange", new Vector2(2, 2));
        slime.SetActive(true);
        Engine.Step();
        slimeHealth.Kill();
        Engine.Run(0.3f);
        Assert.Equal(3, Object.FindObjectsOfType<DarkMatterPebbleItem>(true).Length);
    }

    [Fact]
    public void AnItemFallsTowardsTheNearestGravityPointInRange()
    {
        World.InLevel();
        GravityPoint Point(float x, float y)
        {
            var point = new GameObject("Gravity point").AddComponent<GravityPoint>();
            point.transform.position = new Vector3(x, y);
            KingVariables._characterGravity.GravityPoints.Add(point);
            return point;
        }
        // One point lies 3 units below the item; the other is 30 units to the right.
        Point(30, 7);
        Point(60, 10);
        GameObject item = Scenes.Asleep("Item", 30, 10);
        var body = item.AddComponent<Rigidbody2D>();
        body.gravityScale = 2f;
        item.AddComponent<ItemGravity>();
        item.SetActive(true);

        Engine.Step();
        // The first step's velocity is the baseline for the two steps that follow.
        float fall = body.velocity.y;
        Engine.Step();
        Engine.Step();

        Assert.Equal(0f, body.gravityScale);
        // The item's own gravity is switched off. Two 0.02 s steps toward the point below at 60
        // units/s² lower the velocity by 2.4, with no sideways pull.
        Assert.Equal(fall - 60f * 0.02f * 2, body.velocity.y, 3);
        Assert.Equal(0f, body.velocity.x, 3);

        // Out of every point's range, its own gravity pulls it again.
        item.transform.position = new Vector3(45, 10);
        Engine.Step();
        Assert.Equal(2f, body.gravityScale);
    }

    [Fact]
    public void TheDarkPortalIsDeniedInsideTheZoneAndRestoredAfterLeaving()
    {
        World.InLevel();
        // The saved "HaveDarkPortal" flag is set before the zone wakes.
        ESAsync.Save("HaveDarkPortal", true);
        GameObject zone = Scenes.Asleep("Denied zone", 0, 1);
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        zone.AddComponent<DarkPortalDeniedZone>();
        zone.SetActive(true);
        KingVariables._skillController.darkPortalAllowed = true;

        Engine.Step();
        Engine.Step();
        // Two steps with the King inside the zone switch the portal off.
        Assert.False(KingVariables._skillController.darkPortalAllowed);

        zone.transform.position = new Vector3(50, 1);
        // Moving the zone away does not restore the portal on the next frame; it comes back within
        // 0.12 s.
        Engine.Step();
        Assert.False(KingVariables._skillController.darkPortalAllowed);
        Engine.Run(0.12f);
        Assert.True(KingVariables._skillController.darkPortalAllowed);
    }
}
