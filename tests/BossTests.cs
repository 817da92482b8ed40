/*
 * Plays scripted fights against the game's boss controllers on the simulated engine and checks the
 * result of each phase. Every test first calls World.InLevel. It then builds its boss and props
 * from the helpers here (marker points, named child parts, thrown prefabs), passes their settings
 * through With, and advances time with Engine.Step, Engine.Run or RunUntil. Progress is read from
 * the Animator's "status" integer, from Health, from values saved through ESAsync, and from static
 * game state such as KingVariables, GameManager.Instance and LevelManager.Instance. Each wait in a
 * test is sized to the durations set before it, so changing one duration shifts every check that
 * follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : EngineTest
{
    /// <summary>
    /// An empty marker object. The default y of 0.5 matches the height at which the slime and worm
    /// bosses are placed.
    /// </summary>
    internal static Transform Point(float x, float y = 0.5f)
    {
        Transform point = new GameObject("Point").transform;
        point.position = new Vector3(x, y);
        return point;
    }

    internal static T Part<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        // With worldPositionStays false, the fresh child keeps its zero local pose, so it sits
        // exactly on its parent.
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>A prefab thrown by a Corgi controller: a minion or a spit.</summary>
    private static CorgiController Thrown(string name, string tag = "Untagged")
    {
        // The tag lets clones be counted later with FindGameObjectsWithTag. The CorgiController is
        // returned because the slime configs take thrown prefabs as CorgiController references,
        // and the queen test reads Speed on the clones.
        GameObject prefab = Engine.NewPrefab(name);
        prefab.tag = tag;
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        prefab.AddComponent<Health>();
        return prefab.AddComponent<CorgiController>();
    }

    /// <summary>Steps until the condition holds, for at most that many seconds.</summary>
    internal static void RunUntil(Func<bool> condition, float seconds)
    {
        // The bound assumes 0.02 s per step, which is the default fixedDeltaTime, so 12 seconds
        // allows up to 600 steps. The condition runs before every step and once more in the
        // Assert, so a condition with side effects, like the wind sampler in the sword test, sees
        // every step. Running out of time fails the Assert instead of looping on.
        for (int i = 0; i < seconds / 0.02f && !condition(); i++) Engine.Step();
        Assert.True(condition());
    }

    internal static int Status(Component component) => Status(component.gameObject);

    /// <summary>
    /// Every object passed here was given an Animator before it was activated.
    /// </summary>
    internal static int Status(GameObject gameObject) => gameObject.GetComponent<Animator>().GetInteger("status");

    private static GameObject King => KingVariables._theKing;

    /// <summary>A slime boss of the arena, asleep, tagged "BossSlime", at the centre of the room
    /// (its side points room[0..3]); its minions are thrown left and right.</summary>
    private static SlimeBossController SlimeBoss(string name, bool main, Transform[] room, CorgiController left, CorgiController right)
    {
        // The boss is left for the caller to activate. The queen tests activate her once she is
        // wired. Her halves are never activated here, and the split step waits for them to become
        // active and enabled.
        GameObject boss = Scenes.Asleep(name, 0, 0.5f);
        boss.tag = "BossSlime";
        boss.AddComponent<Animator>();
        boss.AddComponent<Character>();
        boss.AddComponent<Health>();
        if (main) boss.AddComponent<FeedbacksUtils>();
        // On Hard the queen's maximum health comes out as hardHealth, 40. That is asserted later,
        // and 40 damage then empties it in one hit.
        SlimeBossController slime = boss.AddComponent<SlimeBossController>().With("easyHealth", 20).With("normalHealth", 30)
            .With("hardHealth", 40).With("mainBoss", main).With("deathParticles", new ParticleSystem[0])
            .With("enemyBody", Part<SpriteRenderer>(boss, "Body").gameObject).With("leftPosition", room[0])
            .With("leftPosition2", room[1]).With("rightPosition2", room[2]).With("rightPosition", room[3]);
        // Assigning a field through Read's result compiles only if the config type is a class, so
        // these edits reach the object Read returns.
        slime.Read<SlimeBossController.SpawnStateConfig>("spawnStateConfig").jumpDuration = 0.5f;
        slime.Read<SlimeBossController.JumpsStateConfig>("jumpsStateConfig").jumpsAmount = 1;
        var spit = slime.Read<SlimeBossController.SpitStateConfig>("spitStateConfig");
        spit.spitAmount = 2;
        spit.spitForce = 5;
        spit.leftSpitPrefab = spit.rightSpitPrefab = Thrown("Spit");
        spit.spitSpawn = boss.transform;
        var rain = slime.Read<SlimeBossController.AcidRainStateConfig>("acidRainStateConfig");
        rain.rainDuration = 0.3f;
        rain.timeBetweenDrops = 0.1f;
        rain.dropPrefab = Engine.NewPrefab("Acid drop");
        rain.leftPosition = room[0];
        rain.rightPosition = room[3];
        var death = slime.Read<SlimeBossController.DeathStateConfig>("deathStateConfig");
        death.spawnHorizontalForce = 0.5f;
        death.spawnVerticalForce = 2;
        death.slimeToLeft = left;
        death.slimeToRight = right;
        var hit = slime.Read<SlimeBossController.HitConfig>("hitConfig");
        // A chance of 100 makes every hit throw a slime. The queen test's count of 15 minions
        // relies on this: one thrown at each of its three hits.
        hit.chanceDropEnemy = 100;
        hit.spawnHorizontalForce = 0.5f;
        hit.spawnVerticalForce = 2;
        hit.slimeToLeft = left;
        hit.slimeToRight = right;
        return slime;
    }

    [Fact]
    public void TheSlimeQueenSplitsAtZeroHealthAndHerHalvesDieIntoSlimesBeforeHerEnding()
    {
        World.InLevel();
        // Hard selects hardHealth, so the queen's maximum health is 40.
        GameManager.Instance._difficulty = Difficulty.Hard;
        // The points sit at x -8, -6, 6 and 8, outermost first. They fill leftPosition,
        // leftPosition2, rightPosition2 and rightPosition, and room[0] and room[3] are also the
        // acid rain's edges.
        Transform[] room = { Point(-8), Point(-6), Point(6), Point(8) };
        CorgiController left = Thrown("Left slime", "BossSlimeEnemy"), right = Thrown("Right slime", "BossSlimeEnemy");
        SlimeBossController queen = SlimeBoss("Slime queen", true, room, left, right);
        SlimeBossController[] halves = { SlimeBoss("Left half", false, room, left, right), SlimeBoss("Right half", false, room, left, right) };
        // Each half holds both halves, the same pair that the queen's split config is given below.
        foreach (SlimeBossController half in halves) half.With("leftBoss", halves[0]).With("rightBoss", halves[1]);
        var split = queen.Read<SlimeBossController.SplitStateConfig>("splitStateConfig");
        split.leftBoss = halves[0];
        split.rightBoss = halves[1];
        // The queen's x of 0 after the split is asserted against this point.
        split.splitPosition = Point(0);
        // After the ending the King's x of -3 is asserted against this point.
        queen.Read<SlimeBossController.MainDeathStateConfig>("mainDeathStateConfig").kingPosition = Point(-3, 1);
        var story = new GameObject("Story");
        var ending = story.AddComponent<Block>();
        ending.BlockName = "After";
        var told = story.AddComponent<BooleanVariable>();
        told.Value = true;
        // The only command of the block named "After" saves the variable, already true, under
        // SlimeQueenEnding. The last assertion reads that key back to see that the ending ran the
        // block.
        ending.CommandList.Add(story.AddComponent<SaveFungusVariableES3>().With("ES3VariableName", "SlimeQueenEnding").With("updateVariable", told));
        queen.With("flowchart", story.AddComponent<Flowchart>()).gameObject.SetActive(true);
        Health health = queen.GetComponent<Health>();
        // One step lets the freshly activated queen run a frame before StartBoss is called. The
        // King's-death test keeps the same order.
        Engine.Step();

        // The room's story starts the fight; she is hit only once her entrance jump has landed.
        queen.StartBoss();
        // She is still invulnerable 6 s in and hittable by 8.5 s, which brackets her entrance.
        Engine.Run(6f);
        Assert.True(health.Invulnerable);
        Engine.Run(2.5f);
        Assert.False(health.Invulnerable);
        Assert.Equal(40, health.MaximumHealth);

        // 40 damage equals hardHealth, so this single hit empties her health.
        health.Damage(40, King, 0, 0);
        // Waits up to 12 s for both halves to be active, enabled and past their invulnerability,
        // meaning they can now be hit.
        RunUntil(() => halves.All(h => h.isActiveAndEnabled && !h.GetComponent<Health>().Invulnerable), 12);
        Assert.Equal(0f, queen.transform.position.x, 3);
        Assert.Equal(4, Status(queen));
        // Each half gets 40, the hardHealth it was built with.
        foreach (SlimeBossController half in halves) half.GetComponent<Health>().Damage(40, King, 0, 0);

        // Her ending begins once both halves are gone, with the defeat saved and the kill counted.
        RunUntil(() => ESAsync.Load("Progress.bossDefeated1", false), 10);
        Assert.Equal(1, ESAsync.Load("HR.SlimeQueen", 0));
        GameObject[] minions = GameObject.FindGameObjectsWithTag("BossSlimeEnemy");
        // Six from each half as it dies, and one thrown at each of the three hits.
        Assert.Equal(15, minions.Length);
        // A slime thrown left goes left with its random bonus, even one above the base force.
        Assert.All(minions.Where(m => m.name == "Left slime(Clone)"), m => Assert.True(m.GetComponent<CorgiController>().Speed.x < 0));

        Engine.Run(27f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("BossSlimeEnemy"));
        // Relies on UnityEngine.Object's == treating a destroyed object as null, because these
        // variables are never cleared.
        Assert.True(halves.All(h => h == null));
        Assert.Equal(5, Status(queen));
        Assert.Equal(-3f, King.transform.position.x, 3);
        Assert.True(KingVariables._Character.IsFacingRight);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.True(ESAsync.Load("SlimeQueenEnding", false));
    }

    [Fact]
    public void TheKingsDeathInTheSlimeQueensFightReloadsTheLevel()
    {
        World.InLevel();
        Transform[] room = { Point(-8), Point(-6), Point(6), Point(8) };
        // The thrown prefabs stay untagged, and the difficulty, halves and split are left unset,
        // because this fight ends before any of them matter.
        SlimeBossController queen = SlimeBoss("Slime queen", true, room, Thrown("Left slime"), Thrown("Right slime"));
        queen.gameObject.SetActive(true);
        Engine.Step();
        queen.StartBoss();
        // One second in, the queen is still in her entrance; the first test shows she is
        // invulnerable at 6 s.
        Engine.Run(1f);

        LevelManager.Instance.KillPlayer(KingVariables._Character);
        Engine.Run(2.5f);

        // A destroyed queen, the level scene active again and a living King together mean the
        // level was reloaded.
        Assert.True(queen == null);
        Assert.Equal(Scenes.Level, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(KingVariables._health.IsAlive);
    }

    [Fact]
    public void TheSwordBossAttacksInRoundsBetweenGemPuzzlesDiesWithItsLastGemAndItsTrapsStrikeTheFleeingKing()
    {
        World.InLevel();
        ESAsync.Save("nHearts", 4);
        var camera = GameObject.Find("Main Camera").AddComponent<ProCamera2DNumericBoundaries>();
        // Both zones start with a top of 5 and share the camera's numeric boundaries. The boss
        // raises the room's top to introTopBoundaries, 12, and it is back at 5 by the first
        // puzzle.
        ProCamera2DTriggerBoundaries Zone(string name)
        {
            var zone = new GameObject(name).AddComponent<ProCamera2DTriggerBoundaries>();
            zone.TopBoundary = 5;
            zone.NumericBoundaries = camera;
            return zone;
        }
        ProCamera2DTriggerBoundaries room = Zone("Boss room"), top = Zone("Boss top");
        GameObject laser = Engine.NewPrefab("Laser");
        laser.AddComponent<Spawned>();
        // PuzzleGem is a private nested type, so it is reached by reflection. Array.CreateInstance
        // builds a typed PuzzleGem[] that can be passed as puzzleList.
        Type gemType = typeof(SwordBossController).GetNestedType("PuzzleGem", BindingFlags.NonPublic);
        Array puzzles = Array.CreateInstance(gemType, 2);
        var gems = new Health[2];
        for (int i = 0; i < 2; i++)
        {
            var gem = new GameObject("Gem " + i);
            gems[i] = gem.AddComponent<Health>();
            // The gem survives being broken, so its activeSelf can still be read afterwards.
            gems[i].DestroyOnDeath = false;
            var puzzle = new GameObject("Puzzle " + i);
            Part<Animator>(puzzle, "Rune");
            puzzles.SetValue(Activator.CreateInstance(gemType).With("healthGem", gems[i]).With("gemAnimator", gem.AddComponent<Animator>())
                .With("puzzle", puzzle).With("puzzleTime", 5f), i);
        }
        GameObject boss = Scenes.Asleep("Sword boss", 0, 3);
        boss.AddComponent<Animator>();
        boss.AddComponent<Health>();
        boss.AddComponent<FreezeKingScript>();
        var body = boss.AddComponent<BoxCollider2D>();
        // Both pull forces are 5, the peak wind asserted later. whirlwindLaserAmount of 3 gives
        // three lasers per round, so Spawned.Positions counts 3 after the first round and 6 after
        // the second.
        boss.AddComponent<SwordBossController>().With("introTime", 0.5f).With("introKingAnimationTime", 0.5f).With("fallingKingTime", 0.5f)
            .With("introSwordAnimationTime", 0.5f).With("kingInitPos", Point(0, 6)).With("boundaries", room).With("introTopBoundaries", 12f)
            .With("healthCollider", body).With("fallingCount", 2f).With("warningDuration", 0.3f).With("betweenAttacksDelay", 0.2f)
            .With("fallingIndicator", new GameObject("Indicator")).With("fallingTopLeftLimit", Point(-8, 6)).With("fallingTopRightLimit", Point(8, 6))
            .With("cuttingCount", 2f).With("cuttingWarningDuration", 0.2f).With("cuttingDuration", 0.2f).With("cuttingRecoverDuration", 0.2f)
            .With("cuttingLeftPoint", Point(-6)).With("cuttingRightPoint", Point(6)).With("whirlwindPullForceUngrounded", 5f)
            .With("whirlwindPullForceGrounded", 5f).With("whirlwindPullCounterForceGrounded", 2f).With("whirlwindDuration", 1f)
            .With("whirlwindLaserAmount", 3f).With("timeBetweenLasers", 0.2f).With("whirlwindLaserPrefab", laser)
            .With("whirlwindLaserLeftLimit", Point(-8)).With("whirlwindLaserRightLimit", Point(8)).With("bossGraceTime", 0.3f)
            .With("puzzleList", puzzles).With("bossBoundaries", top);
        // The King starts below full health and is asserted back at MaximumHealth once the first
        // round ends.
        KingVariables._health.CurrentHealth = 5;
        boss.SetActive(true);

        // The King is held up high while the camera's top is raised, then dropped into the room.
        Engine.Run(0.3f);
        Assert.Equal(12f, room.TopBoundary);
        Assert.Equal(6f, King.transform.position.y, 3);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingVariables._Character.ConditionState.CurrentState);

        // Three attacks, the whirlwind among them pulling the King, then the first gem's puzzle.
        float wind = 0;
        // The condition doubles as a sampler. Because RunUntil calls it before every step, wind
        // keeps the largest wind force seen until the first gem appears.
        RunUntil(() =>
        {
            wind = Math.Max(wind, Math.Abs(KingVariables._Character.WindForce));
            return gems[0].gameObject.activeSelf;
        }, 20);
        // Both pull forces are 5, so the peak is 5 whether or not the King was grounded at the
        // time.
        Assert.Equal(5f, wind);
        Assert.Equal(0f, KingVariables._Character.WindForce);
        Assert.Equal(3, Spawned.Positions.Count);
        Assert.Equal(5f, room.TopBoundary);
        Assert.Equal(KingVariables._health.MaximumHealth, KingVariables._health.CurrentHealth);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingVariables._Character.ConditionState.CurrentState);
        Assert.True(GameManager.Instance.KilledByBoss);
        Assert.True(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.False(LevelManager.Instance.DarkPortalAllowed);
        Assert.Equal(120, ESAsync.Load("currentHealth", 0));
        Assert.False(body.enabled);
        Assert.False(top.UseTopBoundary);

        // Assumes 10 damage is enough to break a gem whose Health keeps its defaults.
        gems[0].Damage(10, King, 0, 0);
        RunUntil(() => gems[1].gameObject.activeSelf, 20);
        Assert.False(gems[0].gameObject.activeSelf);
        Assert.Equal(6, Spawned.Positions.Count);
        gems[1].Damage(10, King, 0, 0);
        Engine.Run(1f);
        Assert.True(boss == null);
        Assert.True(ESAsync.Load("TowerLightBossDead", false));
        Assert.True(ESAsync.Load("Progress.bossDefeated3", false));
        Assert.False(GameManager.Instance.KilledByBoss);

        // Fleeing, the King stands under a sword trap: it unsheathes, strikes, and sheathes after he leaves.
        GameObject trap = Scenes.Asleep("Sword trap", 10, 1);
        trap.AddComponent<BoxCollider2D>().isTrigger = true;
        MMFeedbacks strike = Part<MMFeedbacks>(trap, "Strike");
        Animator sword = Part<Animator>(trap, "Sword");
        // With timer 5 and timeToSheathe 1, the status goes through these steps. It is 1 after 1.1
        // s inside the trap, and 3 (striking) by 5.1 s. It is still 3 half a second after the King
        // leaves, and 2 after 1.1 s away, just past timeToSheathe.
        trap.AddComponent<SwordBossFleeTrapsController>().With("timer", 5f).With("timeToSheathe", 1f).With("bossSwordAnimator", sword)
            .With("attackFeedbacks", strike);
        trap.SetActive(true);
        King.transform.position = new Vector3(10, 1);
        Engine.Run(1.1f);
        Assert.Equal(1, sword.GetInteger("status"));
        Engine.Run(4f);
        Assert.Equal(3, sword.GetInteger("status"));
        Assert.True(strike.IsPlaying);
        // At x 0 the King is out of the trap's trigger.
        King.transform.position = new Vector3(0, 1);
        Engine.Run(0.5f);
        Assert.False(strike.IsPlaying);
        Assert.Equal(3, sword.GetInteger("status"));
        Engine.Run(0.6f);
        Assert.Equal(2, sword.GetInteger("status"));
    }

    [Fact]
    public void TheWormBossBitesOpensToAHitEachRoundLaysEggsThatHatchAndDiesRestoringTheLevel()
    {
        World.InLevel();
        GameObject worm = Engine.NewPrefab("Worm");
        worm.AddComponent<WormEnemy>().With("speed", 2f);
        GameObject egg = Engine.NewPrefab("Egg");
        WormBossEgg eggs = egg.AddComponent<WormBossEgg>().With("hatchTime", 0.3f).With("wormPrefab", worm.GetComponent<WormEnemy>());
        MMFeedbacks bites = new GameObject("Bites").AddComponent<MMFeedbacks>();
        // Each call builds a fresh config. maxAttacks and timeBeforeAttack have equal components,
        // so whatever is drawn between them is fixed, giving one bite per round. maxMinions of 2
        // gives the two worms, and the minion crawl limits of ±5 bound their x.
        WormBossController.WormBossConfig Round() => new WormBossController.WormBossConfig
        {
            spawnDuration = 0.5f, crawlSpeed = 2, leftCrawlLimit = Point(-6), rightCrawlLimit = Point(6), maxAttacks = new Vector2(1, 1),
            timeBeforeAttack = new Vector2(0.2f, 0.2f), waitTimeBeforeBite = 0.2f, maxDistanceToAttackX = 30, maxDistanceToAttackY = 5,
            attackFeedbacks = bites, waitTimeBeforeAttack = 0.2f, hardAttackWaitTime = 3, minionsDuration = 0.5f, maxMinions = 2,
            timeBetweenMinion = 0.2f, minionsPrefab = eggs, leftInstantiateLimit = Point(-4, 3), rightInstantiateLimit = Point(4, 3),
            leftMinionCrawlLimit = Point(-5), rightMinionCrawlLimit = Point(5), timeToDestroy = 1
        };
        MovingPlatform door = Scenes.Asleep("Door platform", 15, 2).AddComponent<MovingPlatform>();
        door.PathElements.AddRange(new[] { Vector3.zero, new Vector3(0, 5) });
        door.MovementSpeed = 10;
        door.gameObject.SetActive(true);
        // The door was placed at y 2, and once the boss dies its y is asserted to be 2 again.
        door.GoToPathIndex(1);
        // Both items start inactive and are asserted active after the boss dies.
        GameObject tongue = Scenes.Asleep("Tongue"), shield = Scenes.Asleep("Dark shield");
        MMFeedbacks opening = new GameObject("Door opens").AddComponent<MMFeedbacks>(), achievement = new GameObject("Achievement").AddComponent<MMFeedbacks>();
        GameObject remains = Engine.NewPrefab("Remains");
        remains.AddComponent<Spawned>();
        GameObject boss = Scenes.Asleep("Worm boss", 0, 0.5f);
        boss.AddComponent<Animator>();
        Health health = boss.AddComponent<Health>();
        boss.AddComponent<FreezeKingScript>();
        boss.AddComponent<WormBossController>().With("roundsConfig", new List<WormBossController.WormBossConfig> { Round(), Round() })
            .With("deathPrefab", remains).With("openDoorFeedbacks", opening).With("deathPrefabSpawn", Point(2, 1))
            .With("endBossPosition", Point(-4, 1)).With("tongueItem", tongue).With("darkShieldItem", shield).With("achievementFeedbacks", achievement);
        boss.SetActive(true);

        // One bite, then the hard attack, which a hit ends: eggs are laid and hatch into worms.
        RunUntil(() => Status(boss) == 3, 10);
        Assert.Equal(2000, health.MaximumHealth);
        Assert.Equal(1, bites.PlayCount);
        Assert.True(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.False(LevelManager.Instance.DarkPortalAllowed);
        health.Damage(10, King, 0, 0);
        // In 2.5 s both eggs are laid and, with hatchTime 0.3, hatch, so only worms remain.
        Engine.Run(2.5f);
        WormEnemy[] worms = Object.FindObjectsOfType<WormEnemy>();
        Assert.Equal(2, worms.Length);
        Assert.Empty(Object.FindObjectsOfType<WormBossEgg>());
        Assert.All(worms, w => Assert.InRange(w.transform.position.x, -5f, 5f));

        // The hit in the last round's hard attack kills it.
        RunUntil(() => Status(boss) == 3, 10);
        Assert.Equal(2, bites.PlayCount);
        health.Damage(10, King, 0, 0);
        // Within 0.1 s of the killing hit, the defeat is saved, the achievement has played and the
        // worms are gone.
        Engine.Run(0.1f);
        Assert.True(ESAsync.Load("AscensionCave16WormBoss", false));
        Assert.True(ESAsync.Load("Progress.bossDefeated6", false));
        Assert.Equal(1, achievement.PlayCount);
        Assert.Empty(Object.FindObjectsOfType<WormEnemy>());

        Engine.Run(2.5f);
        Assert.True(boss == null);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.True(LevelManager.Instance.DarkPortalAllowed);
        Assert.Equal(1, opening.PlayCount);
        Assert.Equal(2f, door.transform.position.y, 3);
        Assert.True(tongue.activeSelf && shield.activeSelf);
        // The single remains clone sits at deathPrefabSpawn, (2, 1).
        Assert.Equal(new Vector3(2, 1), Spawned.Positions.Single());
        // The King has been moved to endBossPosition's x of -4.
        Assert.Equal(-4f, King.transform.position.x, 3);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingVariables._Character.ConditionState.CurrentState);
    }

    [Fact]
    public void TheWastelandBossPartsLoopTheLaserRaisePlatformsAndBurstTheMissileIntoSouls()
    {
        World.InLevel();
        var laserObject = new GameObject("Laser");
        Animator beam = laserObject.AddComponent<Animator>();
        MMFeedbacks warm = Part<MMFeedbacks>(laserObject, "Warm"), shot = Part<MMFeedbacks>(laserObject, "Shot");
        // The loop timing is 0.5 s of warming, then 1 s of firing, then a 0.5 s pause. So at 0.6 s
        // it fires with status 1, at 1.6 s it is off with status 0, and by 2.2 s it has warmed a
        // second time.
        var laser = laserObject.AddComponent<WastelandBossLaserController>().With("warmDuration", 0.5f).With("activeDuration", 1f)
            .With("timeBetweenLoop", 0.5f).With("laserAnim", beam).With("laserWarmFeedBack", warm).With("laserFeedBack", shot);
        laser.StartCoroutine(laser.StartSequence());
        Engine.Run(0.6f);
        Assert.Equal(1, beam.GetInteger("status"));
        Assert.True(shot.IsPlaying);
        Engine.Run(1f);
        Assert.Equal(0, beam.GetInteger("status"));
        Assert.False(shot.IsPlaying);
        Engine.Run(0.6f);
        Assert.Equal(2, warm.PlayCount);
        // With the loop stopped, TurnOn and TurnOff are driven by hand.
        laser.StopAllCoroutines();
        laser.TurnOn();
        laser.TurnOn();
        Assert.Equal(2, shot.PlayCount);
        laser.TurnOff();
        Assert.Equal(0, beam.GetInteger("status"));

        // Platforms rise at 2 a second, 4 up, then fade out; in hard mode they stop a while first.
        GameObject platformPrefab = Engine.NewPrefab("Rising platform");
        platformPrefab.AddComponent<MovingPlatform>();
        platformPrefab.AddComponent<SpriteRenderer>();
        MMFeedbacks moved = new GameObject("Moved").AddComponent<MMFeedbacks>();
        var spawner = new GameObject("Platform spawner").AddComponent<WastelandBossPlatformSpawnerConfig>()
            .With("initialSpeed", new Vector2(2, 2)).With("initialDistance", new Vector2(4, 4)).With("timeBetweenSpawns", new Vector2(1, 1))
            .With("hardModeInitialDistance", new Vector2(2, 2)).With("waitBeforeMove", new Vector2(1, 1)).With("speed", new Vector2(4, 4))
            .With("distance", 6f).With("platformPrefab", platformPrefab).With("movePlatformFeedbacks", moved);
        // Platforms start from y -3.
        spawner.transform.position = new Vector3(0, -3);
        spawner.DoWork();
        Engine.Run(2f);
        MovingPlatform first = Object.FindObjectsOfType<MovingPlatform>().First();
        // -3 + 2 × 1 = -1 fits a platform that set off about one timeBetweenSpawns (1 s) in,
        // rising at initialSpeed 2.
        Assert.InRange(first.transform.position.y, -1.1f, -0.9f);
        Assert.Equal(Vector3.up * 2, first.CurrentSpeed);
        Engine.Run(1.5f);
        // It stops at -3 + initialDistance 4 = 1 and fades.
        Assert.Equal(1f, first.transform.position.y, 3);
        Assert.InRange(first.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
        Assert.Equal(Vector3.zero, first.CurrentSpeed);
        spawner.StopWork();
        Engine.Run(0.6f);
        Assert.True(first == null);
        Engine.Run(3f);
        Assert.False(spawner.Working);
        Assert.Empty(Object.FindObjectsOfType<MovingPlatform>());

        spawner.HardMode = true;
        spawner.DoWork();
        Engine.Run(2.1f);
        first = Object.FindObjectsOfType<MovingPlatform>().First();
        // In hard mode it stops after hardModeInitialDistance 2, at -3 + 2 = -1, and then waits
        // for waitBeforeMove.
        Assert.Equal(-1f, first.transform.position.y, 3);
        Assert.Equal(Vector3.zero, first.CurrentSpeed);
        Assert.Equal(0, moved.PlayCount);
        Engine.Run(1f);
        // Only the first platform after a stop waits, so the second, a second later, moves on with it.
        Assert.Equal(2, moved.PlayCount);
        Assert.Equal(Vector3.up * 4, first.CurrentSpeed);
        Assert.Equal(1f, first.GetComponent<SpriteRenderer>().color.a);
        // It moves on at the speed that it gives its riders.
        float height = first.transform.position.y;
        Engine.Run(0.5f);
        // At speed 4, half a second adds 4 × 0.5 = 2.
        Assert.Equal(height + 2, first.transform.position.y, 1);
        spawner.StopWork();
        Engine.Run(3f);
        Assert.False(spawner.Working);
        Assert.Empty(Object.FindObjectsOfType<MovingPlatform>());
        // Stopped before its first platform, it stops working at once.
        spawner.DoWork();
        Engine.Run(0.5f);
        spawner.StopWork();
        Assert.False(spawner.Working);

        // The missile bursts once into six souls, 60° apart, which fly 2 out at 4 a second and vanish.
        GameObject soul = Engine.NewPrefab("Soul");
        soul.AddComponent<Spawned>();
        // With soulAmount 6, the souls are 360 / 6 = 60° apart. At soulSpeed 4 they reach
        // soulDistance 2 after 0.5 s, so all are gone by the second 0.3 s run.
        var missile = new GameObject("Missile").AddComponent<WastelandBossProjectileController>().With("soulPrefab", soul)
            .With("soulAmount", 6).With("soulSpeed", 4f).With("soulDistance", 2f);
        var centre = new Vector3(5, 5);
        missile.transform.position = centre;
        missile.Explode();
        // The second Explode adds no souls; there are still six.
        missile.Explode();
        Spawned[] souls = Object.FindObjectsOfType<Spawned>();
        Assert.Equal(6, souls.Length);
        Engine.Run(0.3f);
        Assert.True(missile == null);
        Vector3 Out(Spawned s) => s.transform.position - centre;
        // After 0.3 s each soul is 4 × 0.3 = 1.2 out, inside 1 to 1.3.
        Assert.All(souls, s => Assert.InRange(Out(s).magnitude, 1f, 1.3f));
        // IEEERemainder gives a remainder near 0 on either side, so an angle of 119.99 counts as a
        // multiple of 60.
        Assert.All(souls, s => Assert.Equal(0, Math.IEEERemainder(Vector3.Angle(Out(souls[0]), Out(s)), 60), 1));
        // Six equal vectors 60° apart cancel, so their sum is near zero.
        Assert.True(souls.Aggregate(Vector3.zero, (sum, s) => sum + Out(s)).magnitude < 0.01f);
        Engine.Run(0.3f);
        Assert.All(souls, s => Assert.True(s == null));
    }
}
