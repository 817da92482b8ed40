/*
 * Plays three boss fights and a soul portal from start to finish in a level built by World, with
 * prefabs, configs and Fungus flowcharts assembled in code. Each flowchart block holds a
 * FungusCall whose callback invokes the boss controller, as the scene's dialogue blocks would.
 * Saves can put a save command ahead of that callback. The tests advance the Engine in timed runs
 * or with RunUntil, watching the boss status and animator to record which attacks happened. They
 * then deal damage to move through the phases and check the saves, the King's state and the camera
 * afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static BossTests;
using EmperorAttack = EmperorBossController.Attack;
using G = QueenGeneralBossController;
using Object = UnityEngine.Object;

/// <summary>A command of the tests' flowcharts: it calls back into the game, as a block of the scene would.</summary>
public class FungusCall : Command
{
    /// <summary>
    /// Must be set before the block runs, because OnEnter calls it directly.
    /// </summary>
    public Action Call;

    /// <summary>
    /// Calls back and continues at once, so the block moves past this command in the same frame.
    /// The lambdas given here capture a controller variable that is assigned after the flowchart is
    /// built, so they read it only when the block runs.
    /// </summary>
    public override void OnEnter()
    {
        Call();
        Continue();
    }
}

public class QueenAndEmperorBossTests : EngineTest
{
    private static GameObject King => KingVariables._theKing;

    private static CharacterStates.CharacterConditions KingCondition => KingVariables._Character.ConditionState.CurrentState;

    /// <summary>
    /// Counts live instances of a prefab by the "(Clone)" suffix Unity adds to instantiated names.
    /// </summary>
    private static int Count(string prefab) => Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");

    /// <summary>
    /// A fresh feedbacks object whose PlayCount the tests read to tell whether the controller
    /// played it.
    /// </summary>
    private static MMFeedbacks Feedbacks(string name) => new GameObject(name).AddComponent<MMFeedbacks>();

    private static T Prefab<T>(string name) where T : Component => Engine.NewPrefab(name).AddComponent<T>();

    /// <summary>A part of a prefab, itself part of the prefab.</summary>
    private static T PrefabPart<T>(Component prefab, string name) where T : Component
    {
        // The part is parented without keeping its world position, so it keeps its local
        // placement. For Transform, which every GameObject already has, the existing one is
        // returned, because a second one cannot be added.
        GameObject part = Engine.NewPrefab(name);
        part.transform.SetParent(prefab.transform, false);
        return typeof(T) == typeof(Transform) ? part.GetComponent<T>() : part.AddComponent<T>();
    }

    /// <summary>A flowchart of the scene whose blocks call back into the game.</summary>
    private static Flowchart Story(string name, params (string block, Action call)[] blocks)
    {
        // Builds one Block per tuple, each holding a single FungusCall, and adds the Flowchart
        // after all the blocks exist.
        var story = new GameObject(name);
        foreach (var (blockName, call) in blocks)
        {
            Block block = story.AddComponent<Block>();
            block.BlockName = blockName;
            FungusCall command = story.AddComponent<FungusCall>();
            command.Call = call;
            block.CommandList.Add(command);
        }
        return story.AddComponent<Flowchart>();
    }

    /// <summary>Makes the block save the key as true before it calls back, as the scene's Fungus variables are saved.</summary>
    private static void Saves(Flowchart story, string blockName, string key)
    {
        // The saved value is always true. The command goes in at index 0, so the key is saved
        // before the callback runs. Single throws if no block, or more than one, has the name.
        var value = story.gameObject.AddComponent<BooleanVariable>();
        value.Value = true;
        story.GetComponents<Block>().Single(b => b.BlockName == blockName).CommandList
            .Insert(0, story.gameObject.AddComponent<SaveFungusVariableES3>().With("ES3VariableName", key).With("updateVariable", value));
    }

    [Fact]
    public void TheQueenAttacksLeastUsedFirstByPhaseThroughHerInterphasesAndDiesSavingTheThroneBeforeHerEnding()
    {
        World.InLevel();
        GameManager.Instance._difficulty = Difficulty.Normal;
        // Nineteen thrones, all in this level, with entry point indices 0 to 18. Her death later
        // selects the last one, index 18.
        GameManager.Instance.thrones =
            Enumerable.Range(0, 19).Select(i => new KingThrone { sceneName = Scenes.Level, entryPointIndex = i }).ToArray();
        GameManager.Instance.saveLogo = Scenes.Asleep("Save logo");
        // The camera, minion, heal camera and healing shard are scene objects her fight changes.
        // The heal camera starts hidden, and her death destroys the shard and leaves the minion
        // and the main camera off.
        GameObject.Find("Main Camera").AddComponent<ProCamera2D>();
        new GameObject("Minion").AddComponent<KingMinion>();
        var healCamera = new GameObject("Heal camera") { tag = "KingCameraHeal" };
        GameObject shard = Scenes.Asleep("Healing shard", 15, 1);
        shard.AddComponent<HealingShardItem>();
        shard.SetActive(true);

        Transform[] corners = { Point(-8, 8), Point(-8, 0), Point(8, 0) };
        Animator Hazard(string name) => Prefab<Animator>(name);
        Animator circle = Hazard("Circle");
        PrefabPart<SpriteRenderer>(circle, "Circle look");
        Transform orb = Engine.NewPrefab("Orb").transform;
        PrefabPart<MMFeedbacks>(orb, "Orb burst");
        // The portal's collider starts disabled. Watch treats a portal with an enabled collider as
        // striking, and requires its animator's Selected bool to be set at that moment.
        QueenBossSwordPortal portal = Prefab<QueenBossSwordPortal>("Portal");
        portal.gameObject.AddComponent<BoxCollider2D>().enabled = false;
        portal.With("animator", portal.gameObject.AddComponent<Animator>()).With("sword", PrefabPart<Transform>(portal, "Sword"))
            .With("boxCollider2D", portal.GetComponent<BoxCollider2D>()).With("particlesRight", PrefabPart<ParticleSystem>(portal, "Right"))
            .With("particlesLeft", PrefabPart<ParticleSystem>(portal, "Left"))
            .With("warningParticles", PrefabPart<Transform>(portal, "Warning").gameObject);
        // The ring hurts only the Player layer, through DamageOnTouch on a 2 unit trigger circle.
        // The 0.5 border is what the position checks after the onrush depend on.
        Animator ring = Hazard("Light ring");
        var ringArea = ring.gameObject.AddComponent<CircleCollider2D>();
        ringArea.radius = 2;
        ringArea.isTrigger = true;
        DamageOnTouch burn = ring.gameObject.AddComponent<DamageOnTouch>();
        burn.TargetLayerMask = LayerMask.GetMask("Player");
        ring.gameObject.AddComponent<QueenBossLightRing>().With("borderSize", 0.5f);
        Animator lightZone = new GameObject("Light zone").AddComponent<Animator>();
        SpriteRenderer zoneLook = lightZone.gameObject.AddComponent<SpriteRenderer>();

        // The boss is created asleep at (0, 4), so all of its components and references can be
        // attached before SetActive wakes it.
        GameObject boss = Scenes.Asleep("Queen", 0, 4);
        boss.AddComponent<Animator>();
        boss.AddComponent<Character>();
        Health health = boss.AddComponent<Health>();
        GameObject body = Part<SpriteRenderer>(boss, "Body").gameObject;
        // Counts stay at one or two and times stay at fractions of a second, so a whole attack
        // fits in a short run.
        var slashes = new QueenBossConfig.SwordSlashesConfig
        {
            timeBeforeSlashExplosion = 0.1f, timeBeforeSlashDestroy = 0.1f, bossPositions = new[] { Point(-6, 3) }, slashAmount = new Vector2(1, 1),
            enableSaws = true, slashPrefab = Hazard("Slash"), sawPrefab = Hazard("Saw"), leftWallSawSpawn = Point(-8, 2),
            rightWallSawSpawn = Point(8, 2)
        };
        var lightDead = new QueenBossConfig.LightDeadConfig
        {
            holesRadius = 1.5f, holesLoadDuration = 0.3f, holesVanishDuration = 0.2f, bossPositions = new[] { Point(-8, 6) },
            holesPositions = new[] { Point(0, 1), Point(-7, 1) }, attacksAmount = new Vector2(1, 1), holesAmount = 1, lightZone = lightZone,
            maskPosition1 = Point(0, 0), maskPosition2 = Point(0, 0), maskPosition3 = Point(0, 0)
        };
        // Circles of 3 and 4 projectiles account for the 7 explosion plays asserted after the
        // first phase.
        var satellites = new QueenBossConfig.LightSatellitesConfig
        {
            distanceBetweenCircles = 2, circleRotationSpeed = 90, timeBetweenExplosions = 0.05f, bossPosition = Point(0, 4),
            projectilesPerCircle = new[] { 3, 4 }, circlePrefab = circle, projectilePrefab = orb,
            projectileExplosionFeedbacks = Feedbacks("Orb explosion")
        };
        var portals = new QueenBossConfig.SwordPortalsConfig
        {
            portalsDistanceFromKing = 3, portalsRotationSpeed = 90, timeBetweenPortals = 0.1f, maxSwordDistance = 3, swordSpeed = 30,
            bossPositions = new[] { Point(6, 3) }, portalAmount = 2, portalPrefab = portal
        };
        var onrushes = new QueenBossConfig.OnrushesConfig
        {
            onrushesAmount = 1, projectilesSpeed = 20, bossPositionTopLimit = Point(0, 3), bossPositionBottomLimit = Point(0, 3),
            laser = Point(0, 0), projectilesLeftLimit = Point(-8, 0), projectilesRightLimit = Point(8, 0), bossBody = body.transform,
            projectilesAmount = new Vector2(2, 2), lightRingsAmount = new Vector2(2, 2), enableProjectiles = true, enableLightRings = true,
            projectilePrefab = Hazard("Onrush projectile"), lightRingPrefab = ring, onrushFeedbacks = Feedbacks("Onrush")
        };
        var melee = new QueenBossConfig.MeleeAttacksConfig { attacksAmount = 3, distanceFromKing = 2 };
        // All phases share the same attack configs and corners, and differ only in health, enabled
        // attacks and room centre. The second phase's centre at (0, 14) is where the light zone is
        // expected to move.
        QueenBossConfig Phase(int normalHealth, QueenBossController.Attack attacks, Transform centre) => new QueenBossConfig
        {
            normalHealth = normalHealth, enabledAttacks = attacks, roomCenter = centre, topLeftCorner = corners[0], botLeftCorner = corners[1],
            botRightCorner = corners[2], swordSlashes = slashes, lightDead = lightDead, lightSatellites = satellites, swordPortals = portals,
            onrushes = onrushes, meleeAttacks = melee
        };
        // The queen is declared null first so the intro lambdas can capture her. They read her
        // only when their blocks run, after she is assigned.
        QueenBossController queen = null;
        Flowchart intro = Story("Intro", ("First", () => queen.FirstFungusIntroDone()), ("Second", () => queen.SecondFungusIntroDone()));
        bool ended = false;
        Flowchart ending = Story("Ending", ("Init", () => ended = true));
        Animator platforms = new GameObject("Platforms").AddComponent<Animator>();
        GameObject anime = Scenes.Asleep("Ending animation");
        // Three phases of 300, 200 and 100 health. Bringing each to zero installs the next phase's
        // maximum.
        queen = boss.AddComponent<QueenBossController>().With("enemyBody", body).With("animeStart", anime)
            .With("phases", new[]
            {
                Phase(300, (QueenBossController.Attack)63, Point(0, 4)),
                Phase(200, QueenBossController.Attack.Onrushes | QueenBossController.Attack.MeleeAttacks, Point(0, 14)),
                Phase(100, QueenBossController.Attack.SwordSlashes, Point(0, 4))
            })
            .With("deathFeedbacks", Feedbacks("Queen death")).With("cameraTarget", Point(0, 0)).With("kingUpSpawn", Point(0, 3))
            .With("kingDownSpawn", Point(-3, 1)).With("kingUpMinYPosition", Point(0, 5)).With("platformsAnimator", platforms)
            .With("leftPlatform", Point(-4, 0)).With("rightPlatform", Point(4, 0)).With("botLeftPlatform", Point(-4, -3))
            .With("botRightPlatform", Point(4, -3)).With("_flowchart", intro).With("_afterCombatFlowchart", ending);
        boss.SetActive(true);
        Engine.Step();

        // The first visit: the two dialogues, then the King's power-up; she shows herself once it is saved.
        Assert.Equal(300, health.MaximumHealth);
        Assert.Equal(-2, Status(boss));
        Assert.False(body.activeSelf || healCamera.activeSelf);
        // 9.5 s covers both intro blocks and reaches the King's PowerUp. RunUntil then waits up to
        // 10 for her body to appear, by which time the first-start flag is saved.
        Engine.Run(9.5f);
        Assert.True(KingVariables._kingAnimator.GetBool("PowerUp"));
        RunUntil(() => body.activeSelf, 10);
        Assert.True(ESAsync.Load("FirstStartQueenDone", false));

        // All six of her attacks come in her first phase; the sword comes out of the portal that was lit last.
        var attacks = new HashSet<int>();
        bool litPortalStrikes = true;
        int onrushesBefore = 0;
        // Records every status seen, and adds 16 whenever the onrush feedbacks have played more
        // than onrushesBefore. If any portal with an enabled collider lacks Selected,
        // litPortalStrikes becomes false for good. Returns true once all six markers have been
        // seen.
        bool Watch()
        {
            attacks.Add(Status(boss));
            if (onrushes.onrushFeedbacks.PlayCount > onrushesBefore) attacks.Add(16);
            foreach (QueenBossSwordPortal p in Object.FindObjectsOfType<QueenBossSwordPortal>().Where(p => p.BoxCollider2D.enabled))
                litPortalStrikes &= p.Animator.GetBool("Selected");
            return attacks.IsSupersetOf(new[] { 1, 2, 3, 5, 6, 16 });
        }
        // The wait ends only once all six markers are seen and she is back in status 0.
        RunUntil(() => Watch() && Status(boss) == 0, 40);
        Assert.True(litPortalStrikes);
        var zoneProperties = new MaterialPropertyBlock();
        zoneLook.GetPropertyBlock(zoneProperties);
        Assert.Equal(3f, zoneProperties.GetFloat("_AreaSizeMax"));
        Assert.Equal(7, satellites.projectileExplosionFeedbacks.PlayCount);

        // The onrush leaves a light ring, which burns the King only while his box reaches past its border.
        QueenBossLightRing lightRing = null;
        // The assignment inside the condition keeps the found ring for the position checks.
        RunUntil(() => (lightRing = Object.FindObjectOfType<QueenBossLightRing>()) != null, 10);
        int kingHealth = KingVariables._health.CurrentHealth;
        // Each position is held for 0.06 s. At the ring's centre DamageOnTouch stays disabled; one
        // unit right costs 10 health; at (0, 1) it is disabled again.
        King.transform.position = lightRing.transform.position;
        Engine.Run(0.06f);
        Assert.False(lightRing.GetComponent<DamageOnTouch>().enabled);
        King.transform.position = lightRing.transform.position + Vector3.right;
        Engine.Run(0.06f);
        Assert.Equal(kingHealth - 10, KingVariables._health.CurrentHealth);
        King.transform.position = new Vector3(0, 1);
        Engine.Run(0.06f);
        Assert.False(lightRing.GetComponent<DamageOnTouch>().enabled);

        // Down in her first phase, she takes the second's health and carries the King up to its room.
        health.Damage(300, King, 0, 0);
        Assert.Equal(200, health.MaximumHealth);
        Assert.True(health.Invulnerable);
        RunUntil(() => KingVariables._kingAnimator.GetBool("Hide"), 10);
        // 2.7 s after Hide, the King has been carried to y 3, the height of kingUpSpawn, with his
        // gravity off. Once she is vulnerable again, the light zone sits at the second phase's
        // centre and the King is Normal.
        Engine.Run(2.7f);
        Assert.Equal(3f, King.transform.position.y, 3);
        Assert.False(KingVariables._corgiController.GravityIsActive);
        RunUntil(() => !health.Invulnerable, 10);
        Assert.Equal(new Vector3(0, 14), lightZone.transform.position);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingCondition);

        // In the second phase, only its own attacks.
        attacks.Clear();
        // Resetting the baseline to the current play count makes only this phase's onrushes add
        // 16.
        onrushesBefore = onrushes.onrushFeedbacks.PlayCount;
        RunUntil(() =>
        {
            Watch();
            return attacks.IsSupersetOf(new[] { 6, 16 });
        }, 20);
        // Apart from status 0, only 6 and 16 may appear in the second phase.
        Assert.Empty(attacks.Except(new[] { 0, 6, 16 }));

        // Down again: the platform nearest the King goes, he falls back to the first room.
        health.Damage(200, King, 0, 0);
        Assert.Equal(100, health.MaximumHealth);
        RunUntil(() => Status(boss) == 5, 10);
        // 3.5 s after status 5, the King has fallen to x -3, the kingDownSpawn point, and is still
        // under ControlledMovement. When she is vulnerable, the zone is back at the third phase's
        // centre, (0, 4).
        Engine.Run(3.5f);
        Assert.True(platforms.GetBool("PlatSideLeft") || platforms.GetBool("PlatSideRight"));
        Assert.Equal(-3f, King.transform.position.x, 3);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingCondition);
        RunUntil(() => !health.Invulnerable, 15);
        Assert.Equal(new Vector3(0, 4), lightZone.transform.position);

        // Her death: the room is cleared, the throne saved, and the ending plays, which hands on to the last dialogue.
        RunUntil(() => Status(boss) == 2, 10);
        health.Damage(100, King, 0, 0);
        Engine.Run(0.3f);
        Assert.True(lightZone == null && shard == null);
        Assert.Equal(0, Count("Saw") + Count("Slash"));
        Assert.False(body.activeSelf || KingVariables._minion.gameObject.activeSelf || Camera.main != null);
        Assert.True(anime.activeSelf && KingVariables._health.TotalInvulnerable && KingVariables._kingAnimator.GetBool("Hide"));
        // The throne she leaves is thrones[18], the last of the nineteen. It is made available and
        // saved as nTexture 18, with this level as the last throne scene.
        Assert.Same(GameManager.Instance.thrones[18], GameManager.Instance.ThroneFrom);
        Assert.True(GameManager.Instance.thrones[18].available);
        Assert.Equal(18, ESAsync.Load("nTexture", 0));
        Assert.True(ESAsync.Load("Throne." + Scenes.Level + ".PalaceThrone", false));
        Assert.Equal(Scenes.Level, ESAsync.Load("LastThroneScene", ""));
        Assert.True(ESAsync.Load("QueenBossDeath", false));
        // Calling animeDeath directly ends the ending animation. 3.1 s later the Ending
        // flowchart's Init block has run and the Death bool is set.
        queen.animeDeath();
        Assert.False(anime.activeSelf);
        Engine.Run(3.1f);
        Assert.True(ended);
        Assert.True(boss.GetComponent<Animator>().GetBool("Death"));
    }

    [Fact]
    public void TheLightGeneralAttacksInTurnsEndsWithHerHardBulletHellAndSavesHerDefeatAfterHerDialogue()
    {
        World.InLevel();
        GameManager.Instance._difficulty = Difficulty.Hard;
        // One projectile prefab serves every attack. It has a trigger collider and a Spawned
        // component, so Spawned.Positions can be checked for the shuriken spots.
        BouncingMissileController shot = Prefab<BouncingMissileController>("Projectile").With("speed", 8f).With("turnSpeed", 180f)
            .With("lifeTime", 3f).With("damage", 1).With("platformLayers", (LayerMask)LayerMask.GetMask("Platforms"));
        shot.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        shot.gameObject.AddComponent<Spawned>();
        GameObject rebound = Engine.NewPrefab("Rebound");
        PrefabPart<MMFeedbacks>(rebound.transform, "FB Vanish");
        // Holds the bottom-left and top-right corners of the left side area, then of the right
        // side area. Sides passes all four to each config that needs them.
        Transform[] sides = { Point(-7, 3), Point(-5, 5), Point(5, 3), Point(7, 5) };
        T Sides<T>(T config) => config.With("leftSideLeftBottom", sides[0]).With("leftSideRightTop", sides[1])
            .With("rightSideLeftBottom", sides[2]).With("rightSideRightTop", sides[3]);
        Transform spawn = Point(0, 4);
        // The floor and walls start at their disabled positions: y -3 and x 10 and -10. The
        // rebound attack's enabled positions are y -1 and x 8 and -8, and floorTop records that
        // the floor rose to -1.
        GameObject floor = Scenes.Asleep("Damage floor", 0, -3), wallR = Scenes.Asleep("Damage wall", 10, 4);
        GameObject wallL = Scenes.Asleep("Damage wall", -10, 4);
        var camera = GameObject.Find("Main Camera").AddComponent<ProCamera2DNumericBoundaries>();
        var bossZone = Scenes.Asleep("Boss zone").AddComponent<ProCamera2DTriggerBoundaries>();
        // The default zone has a top boundary of 20 and a 0.5 s transition. After the fight the
        // camera's top boundary is 20 and the transition 1 s, showing the default zone was applied
        // again.
        var defaultZone = new GameObject("Default zone").AddComponent<ProCamera2DTriggerBoundaries>();
        defaultZone.TopBoundary = 20;
        defaultZone.TransitionDuration = 0.5f;
        defaultZone.NumericBoundaries = camera;
        QueenGeneralBossController general = null;
        // The general is captured while still null and read only when a block runs. AfterCombat
        // calls Death, so her defeat comes after her dialogue.
        Flowchart story = Story("Dialogue", ("BeforeCombat", () => general.isSpawnAnimationDone()), ("AfterCombat", () => general.Death()));
        GameObject boss = Scenes.Asleep("Light general", 0, 4);
        boss.AddComponent<Animator>();
        boss.AddComponent<Character>();
        Health health = boss.AddComponent<Health>();
        Rigidbody2D stump = new GameObject("Stump").AddComponent<Rigidbody2D>();
        stump.gravityScale = 0;
        // On Hard her maximum health comes from hardHealth, so the first assertion expects 50.
        general = boss.AddComponent<G>().With("hardHealth", 50).With("_flowchart", story).With("stump", stump)
            .With("damageFloor", floor.transform).With("damageWallR", wallR.transform).With("damageWallL", wallL.transform)
            .With("armIK", new GameObject("Arm").transform).With("boosCameraBoundaries", bossZone).With("defaultCameraBoundaries", defaultZone)
            .With("enemyBody", Part<SpriteRenderer>(boss, "Body").gameObject)
            .With("genkidamaConfig", Sides(new G.GenkidamaConfig
            {
                loadDuration = 3, hitsForCancel = 2, genkiDamageCollider = Engine.NewPrefab("Genki"), genkiDmgPosition = spawn
            }))
            .With("guidedShotConfig", Sides(new G.GuidedShotConfig
            {
                projectilesAmount = 1, teleportWarningTime = 0.1f, timeBeforeTeleport = 0.2f, timeToThrowProjectile = 0.1f, projectilePrefab = shot,
                projectileSpawn = spawn
            }))
            .With("multiShotConfig", Sides(new G.MultiShotConfig { projectilesAmount = 2, projectilePrefab = shot, projectileSpawn = spawn }))
            .With("bulletHellConfig", new G.BulletHellConfig
            {
                burstsAmount = 1, shotsPerBurst = 4, timeBetweenShots = 0.05f, projectilePrefab = shot, bossPosition = spawn
            })
            .With("sealsConfig", new G.SealsConfig
            {
                sealsAmount = 2, timeBetweenSeals = 0.1f, projectileLoadDuration = 0.5f, projectilePrefab = shot, leftBossPosition = sides[0],
                rightBossPosition = sides[2], shurikensPositions = new[] { Point(-3, 6), Point(3, 6) }
            })
            .With("reboundConfig", new G.ReboundConfig
            {
                projectilesAmount = 1, projectilePrefab = shot, reboundPrefab = rebound, bossPosition = spawn, projectileSpawn = spawn,
                damageFloorEnabledPos = Point(0, -1), damageFloorDisabledPos = Point(0, -3), damageWallREnabledPos = Point(8),
                damageWallRDisabledPos = Point(10), damageWallLEnabledPos = Point(-8), damageWallLDisabledPos = Point(-10),
                reboundPositions = new[] { Point(-5, 3), Point(5, 3) }
            })
            .With("hardBulletHellConfig", new G.HardBulletHellConfig
            {
                burstsAmount = 2, shotsPerBurst = 4, lasersPerBurst = 2, burstDuration = 0.4f, timeBetweenBursts = 0.1f, projectilePrefab = shot,
                laserPrefab = Engine.NewPrefab("Laser"), bossPosition = spawn
            });
        boss.SetActive(true);
        Engine.Step();

        // The King is held through her entrance; her dialogue, the first time, is saved as seen.
        Assert.Equal(50, health.MaximumHealth);
        Assert.True(bossZone.gameObject.activeSelf);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingCondition);
        // 5.1 s in, the dialogue flag is saved; 1.3 s later the King is back to Normal.
        Engine.Run(5.1f);
        Assert.True(ESAsync.Load("QueenGeneralDialogueDone", false));
        Engine.Run(1.3f);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingCondition);

        // Her six attacks in turn. Hit while charging, she flees to the other side, spinning the stump; a second hit cancels.
        var attacks = new HashSet<int>();
        float floorTop = -3;
        // Records each status and the highest y the floor reached. Returns true once 7, 1, 2, 5, 9
        // and 3 have all been seen.
        bool Watch()
        {
            attacks.Add(Status(boss));
            floorTop = Math.Max(floorTop, floor.transform.position.y);
            return attacks.IsSupersetOf(new[] { 7, 1, 2, 5, 9, 3 });
        }
        RunUntil(() =>
        {
            Watch();
            return Status(boss) == 7;
        }, 40);
        // She is hit 1.1 s into status 7. After 0.6 s her x has the opposite sign to before and
        // the stump's angular velocity is nonzero. A second hit 0.1 s later puts her in status 8.
        Engine.Run(1.1f);
        float side = boss.transform.position.x;
        health.Damage(1, King, 0, 0);
        Engine.Run(0.6f);
        Assert.Equal(-Math.Sign(side), Math.Sign(boss.transform.position.x));
        Assert.NotEqual(0f, stump.angularVelocity);
        health.Damage(1, King, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(8, Status(boss));
        // The rest of the cycle runs until every status is seen and she is in 0 or 8. The
        // cancelled charge leaves no Genki clone.
        RunUntil(() => Watch() && Status(boss) is 0 or 8, 40);
        Assert.Equal(0, Count("Genki"));
        Assert.Equal(-1f, floorTop, 3);
        // Each of the two rebound points plays its vanish feedback exactly once. The floor, raised
        // to -1 during the rebound, ends inactive.
        Assert.All(Object.FindObjectsOfType<MMFeedbacks>().Where(f => f.name == "FB Vanish"), f => Assert.Equal(1, f.PlayCount));
        Assert.Equal(2, Object.FindObjectsOfType<MMFeedbacks>().Count(f => f.name == "FB Vanish"));
        Assert.False(floor.activeSelf);
        // Her two seals' shurikens took the two spots, one each.
        Assert.Single(Spawned.Positions, new Vector3(-3, 6));
        Assert.Single(Spawned.Positions, new Vector3(3, 6));
        // The King has taken damage from her attacks by this point.
        Assert.True(KingVariables._health.CurrentHealth < KingVariables._health.MaximumHealth);

        // Out of health, she ends her attack, then her hard bullet hell with its lasers; the King is taken back to where he came in.
        Vector3 start = King.transform.position;
        // 50 damage empties her hard health. lasers stays true once any Laser clone has existed,
        // so the wait needs both the lasers and status 14.
        health.Damage(50, King, 0, 0);
        bool lasers = false;
        RunUntil(() => (lasers |= Count("Laser") > 0) && Status(boss) == 14, 20);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingCondition);
        // The King is moved to (5, 1) so the next check shows he is put back: after 5.6 s he is at
        // start, facing right, and the lasers are gone.
        King.transform.position = new Vector3(5, 1);
        Engine.Run(5.6f);
        Assert.Equal(start, King.transform.position);
        Assert.True(KingVariables._Character.IsFacingRight);
        Assert.Equal(0, Count("Laser"));

        // After her last words her defeat is saved; she goes, the King is let go and the camera goes back to the default zone.
        Engine.Run(1.9f);
        Assert.Equal(15, Status(boss));
        Assert.True(ESAsync.Load("Progress.bossDefeated13", false));
        Assert.True(ESAsync.Load("LightGeneralBossDefeated", false));
        Engine.Run(7.6f);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingCondition);
        Assert.False(bossZone.gameObject.activeSelf);
        Assert.Equal(20f, camera.TopBoundary);
        Assert.Equal(1f, defaultZone.TransitionDuration);
    }

    [Fact]
    public void TheEmperorSwitchesStancesAroundHisSwordThroughHisPhasesDiesInHisCutsceneAndLaterLiesDead()
    {
        World.InLevel();
        GameManager.Instance._difficulty = Difficulty.Easy;
        // The King starts at x 6.5, inside the max bound of x 8; the rightmost check below is held
        // between those two values.
        King.transform.position = new Vector3(6.5f, 1);
        Animator wave = Prefab<Animator>("Wave");
        BouncingMissileController thrown = Prefab<BouncingMissileController>("Bouncing sword").With("speed", 10f).With("lifeTime", 1.5f);
        // min and max bound his positions between x -8 and 8. nailed, at x -9, is where the sword
        // thrown into the wall ends up.
        Transform min = Point(-8, 1), max = Point(8, 6), hand = Point(0, 5), right = Point(9, 4), left = Point(-9, 4);
        Transform nailed = Point(-9, 4), trigger = new GameObject("Intro trigger").transform;
        trigger.gameObject.AddComponent<BoxCollider2D>();
        GameObject boss = Scenes.Asleep("Emperor", 0, 5);
        // Each phase gets its own configs and its own impact prefab. He switches to melee after 2
        // attacks and back to the sword after 4. The four melee configs share distance, timing,
        // max position and impact settings, set by name in the loop. Only the two horizontal ones
        // get a min position.
        EmperorBossConfig Phase(int health, EmperorAttack attacks)
        {
            var phase = new EmperorBossConfig
            {
                easyHealth = health, enabledAttacks = attacks, minAttacksToSwitchToMelee = 2, minAttacksToSwitchToSword = 4,
                swordSlashConfig =
                {
                    slashesAmount = new Vector2(2, 2), distanceFromKing = 3, enableSlashWave = true, slashWaveSpeed = 20, slashWaveTimeAlive = 0.2f,
                    minPossiblePosition = min, maxPossiblePosition = max, waveInstantiatePoint = hand, slashWavePrefab = wave
                },
                swordTrowWallConfig =
                {
                    swordMoveSpeed = 30, swordMoveEase = DG.Tweening.Ease.Linear, nailedSword = nailed, swordOrigin = hand,
                    rightSwordDestination = right, leftSwordDestination = left, swordProjectilePrefab = Engine.NewPrefab("Flying sword")
                },
                swordThrowProjectileConfig =
                {
                    swordProjectilePrefab = thrown, swordOrigin = hand, rightSwordDestination = right, leftSwordDestination = left
                },
                swordRecoverNormalConfig = { swordMoveSpeed = 30, swordNailed = nailed, swordDestination = hand },
                swordRecoverAttackConfig =
                {
                    enableSlashWave = true, slashWaveSpeed = 20, slashWaveTimeAlive = 0.2f, waveInstantiatePoint = hand, slashWavePrefab = wave
                }
            };
            GameObject impact = Engine.NewPrefab("Impact");
            object[] meleeConfigs =
            {
                phase.meleeVerticalFingerConfig, phase.meleeHorizontalFingerConfig, phase.meleeVerticalKickConfig, phase.meleeHorizontalKickConfig
            };
            foreach (object config in meleeConfigs)
                config.With("distanceFromKing", 3f).With("timeAfterAttack", 0.2f).With("maxPossiblePosition", max)
                    .With("impactInstantiatePoint", hand).With("impactWavePrefab", impact);
            phase.meleeHorizontalFingerConfig.minPossiblePosition = phase.meleeHorizontalKickConfig.minPossiblePosition = min;
            return phase;
        }
        const EmperorAttack melee = EmperorAttack.MeleeVerticalFinger | EmperorAttack.MeleeHorizontalFinger | EmperorAttack.MeleeVerticalKick |
            EmperorAttack.MeleeHorizontalKick;
        const EmperorAttack all = melee | EmperorAttack.SwordSlash | EmperorAttack.SwordVerticalAttack;
        EmperorBossController emperor = null;
        // The story sits under the intro trigger. Each block first saves its flag,
        // IntroEmperorDone or EmperorDead, and then calls back into the emperor.
        Flowchart story = Story("Emperor story", ("AfterTransformation", () => emperor.ContinueIntro()), ("Death", () => emperor.ContinueDeath()));
        story.transform.SetParent(trigger);
        Saves(story, "AfterTransformation", "IntroEmperorDone");
        Saves(story, "Death", "EmperorDead");
        Animator animator = boss.AddComponent<Animator>();
        boss.AddComponent<Character>();
        Health health = boss.AddComponent<Health>();
        // Phases of 30, 20 and 10 easy health; the third enables only the melee attacks.
        emperor = boss.AddComponent<EmperorBossController>().With("phases", new[] { Phase(30, all), Phase(20, all), Phase(10, melee) })
            .With("deathKingPosition", Point(-3, 1)).With("talismanParticles", new GameObject("Talisman").transform).With("flowchart", story);
        boss.SetActive(true);
        Engine.Step();

        // The room's trigger starts him: the battle's flags and the King's point of entry, his transformation, then his words.
        emperor.StartBoss();
        Assert.True(animator.GetBool("RoomBattle") && LevelManager.Instance.ReloadLevelOnPlayerDeath && !LevelManager.Instance.DarkPortalAllowed);
        Assert.Equal(0, GameManager.Instance.GetPointsOfEntry(SceneManager.GetActiveScene().name).PointOfEntryIndex);
        Assert.Equal(30, health.MaximumHealth);
        // 12.1 s covers the transformation and the AfterTransformation block, which has saved
        // IntroEmperorDone by then.
        Engine.Run(12.1f);
        Assert.True(ESAsync.Load("IntroEmperorDone", false));

        // Two sword attacks, the sword thrown into the wall, four melee attacks holding each strike, the sword recovered.
        // With the King near the right wall, he shows beside the King on his left, never past the wall.
        var seen = new HashSet<string>();
        float rightmost = float.MinValue;
        // Collects statuses seen, which melee and SwordNailed bools have been set, and whether the
        // animator was ever paused at speed 0. It marks "taken back" once a bouncing sword that
        // was seen is gone while he is in status 1 or 2. It also keeps his rightmost x.
        bool Watch(params string[] expected)
        {
            seen.Add("status" + Status(boss));
            foreach (string parameter in new[] { "vFinger", "hFinger", "vKick", "hKick", "SwordNailed" })
                if (animator.GetBool(parameter)) seen.Add(parameter);
            if (animator.speed == 0) seen.Add("held");
            if (Object.FindObjectOfType<BouncingMissileController>() != null) seen.Add("bouncing");
            else if (seen.Contains("bouncing") && Status(boss) is 1 or 2) seen.Add("taken back");
            rightmost = Math.Max(rightmost, boss.transform.position.x);
            return expected.All(seen.Contains);
        }
        // Needs status 1 or 2 to have been seen and SwordNailed to be false now, so the wait lasts
        // until the nailed sword is recovered.
        bool Recovered() => (seen.Contains("status1") || seen.Contains("status2")) && !animator.GetBool("SwordNailed");
        RunUntil(() => Watch("status4", "status3", "SwordNailed", "vFinger", "hFinger", "vKick", "hKick", "held") && Recovered(), 40);
        Engine.Run(0.1f);
        // The nailed sword's point stays at x -9. His rightmost x falls between the King's 6.5 and
        // the bound of 8.
        Assert.Equal(-9f, nailed.position.x, 3);
        Assert.InRange(rightmost, 6.5f, 8f);

        // Each phase's health, down to its end, brings on the next's.
        health.Damage(30, King, 0, 0);
        RunUntil(() => health.IsAlive, 10);
        Assert.Equal(20, health.MaximumHealth);
        health.Damage(20, King, 0, 0);
        RunUntil(() => health.IsAlive, 10);
        Assert.Equal(10, health.MaximumHealth);

        // In his last phase he fights melee only while his thrown sword bounces, and takes it back once it is gone.
        seen.Clear();
        RunUntil(() => Watch("bouncing", "taken back"), 30);
        // Status 4 never appears in the last phase.
        Assert.DoesNotContain("status4", seen);
        // The King is moved to x -4 before the killing blow; the cutscene then places him at -3,
        // the deathKingPosition point.
        King.transform.position = new Vector3(-4, 1);
        health.Damage(10, King, 0, 0);

        // His death: the King is held at his place for the cutscene; the doors open after it and the level is itself again.
        RunUntil(() => Status(boss) == 5, 10);
        Engine.Run(0.1f);
        Assert.False(animator.GetBool("RoomBattle"));
        Assert.Equal(-3f, King.transform.position.x, 3);
        // A facing flag is saved at his death.
        Assert.True(ESAsync.Load("EmperorDeadFacingRight", false));
        // 3 s later he is in status -10, with EmperorDead saved by the Death block. 13 s more
        // opens the doors while the King is still held; 2 s after that the King is released and
        // both level flags are restored.
        Engine.Run(3f);
        Assert.Equal(-10, Status(boss));
        Assert.True(ESAsync.Load("EmperorDead", false));
        Engine.Run(13f);
        Assert.True(animator.GetBool("DoorsOpen"));
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingCondition);
        Engine.Run(2f);
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingCondition);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.True(LevelManager.Instance.DarkPortalAllowed);

        // On a later visit he lies dead, as he fell, and his intro's trigger is off.
        GameObject later = Object.Instantiate(boss);
        later.transform.position = new Vector3(2, 0);
        Engine.Step();
        Assert.True(later.GetComponent<Animator>().GetBool("Dead") && later.GetComponent<Animator>().GetBool("startIdle"));
        Assert.Equal(new Vector3(0, 5), later.transform.position);
        Assert.True(later.transform.localScale.x < 0);
        Assert.False(trigger.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void TheSoulPortalWalksTheKingToTheStorySceneTheFirstTimeAndLaterToItsLevelsEntryPoint()
    {
        World.InLevel();
        // Builds a fresh sleeping portal with a freeze script and an entry point component, then
        // wakes it. Returns the script, with both cinematic feedbacks through out parameters; it
        // is called once for each visit.
        QueenSoulPortalScript Portal(out MMFeedbacks toStory2, out MMFeedbacks toStory4)
        {
            GameObject portal = Scenes.Asleep("Soul portal");
            portal.AddComponent<FreezeKingScript>();
            portal.AddComponent<GoToLevelEntryPoint>();
            QueenSoulPortalScript script = portal.AddComponent<QueenSoulPortalScript>().With("kingWalkBackgroundTime", 2.5f)
                .With("goToLevelName", Scenes.Level).With("entryPointNumber", 1)
                .With("goToCinematic2Feedbacks", toStory2 = Feedbacks("To story 2"))
                .With("goToCinematic4Feedbacks", toStory4 = Feedbacks("To story 4"));
            portal.SetActive(true);
            Engine.Step();
            return script;
        }

        // The first time, the King walks into the portal and on to the story scene.
        Portal(out MMFeedbacks toStory2, out _).OpenPortal();
        Assert.Equal(1, toStory2.PlayCount);
        Assert.Equal(CharacterStates.CharacterConditions.ControlledMovement, KingCondition);
        Engine.Run(1.1f);
        Assert.True(KingVariables._kingAnimator.GetBool("WalkBackground"));
        Engine.Run(0.5f);
        Assert.Equal("StoryAnimations02", SceneManager.GetActiveScene().name);

        // Once that scene is seen, the portal takes him to its level, where he enters at its entry point.
        ESAsync.Save("Cinematic2Done", true);
        SceneManager.sceneLoaded += (scene, mode) => LevelManager.Instance.PointsOfEntry.AddRange(new[] { Point(-6, 1), Point(6, 1) });
        Portal(out toStory2, out MMFeedbacks toStory4).OpenPortal();
        Engine.Run(1.6f);
        Assert.Equal(0, toStory2.PlayCount + toStory4.PlayCount);
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(6, 1), King.transform.position);
        Assert.True(KingVariables._Character.IsFacingRight);
    }
}
