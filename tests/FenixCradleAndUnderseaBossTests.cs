/*
 * Plays three boss fights and one arena puzzle end to end in the engine's test world. Each scene
 * is built from bare game objects, with components added and private fields set by name. Time is
 * driven by single steps, fixed runs and run-until loops, and the tests check statuses, clone
 * counts, camera targets, animator parameters and saved keys. The static helpers build the pieces:
 * platforms, the fire bird's tower floors, the cradle boss with its prefabs, undersea minions and
 * a two-enemy arena. Every test starts with World.InLevel, and each later section relies on the
 * state the sections before it left, so they must run in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using static BossTests;
using Object = UnityEngine.Object;

public class FenixCradleAndUnderseaBossTests : EngineTest
{
    /// <summary>
    /// Read fresh on every use, so it always gives the King object that KingVariables holds at that
    /// moment.
    /// </summary>
    private static GameObject King => KingVariables._theKing;

    /// <summary>The live copies of the prefab of that name.</summary>
    private static int Count(string prefab) => Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");

    /// <summary>
    /// Each call makes a new object holding only an MMFeedbacks component, so a test can read its
    /// PlayCount to see whether and how often the code under test played it.
    /// </summary>
    private static MMFeedbacks Feedbacks(string name) => new GameObject(name).AddComponent<MMFeedbacks>();

    /// <summary>
    /// Builds a solid box on the Platforms layer, centered at (x, y) and sized width by height.
    /// Platform(0, y - 0.5f, 40, 1) therefore gives a 40-wide slab whose top face sits exactly at
    /// y.
    /// </summary>
    private static GameObject Platform(float x, float y, float width, float height)
    {
        // The layer is chosen by name, so the box matches masks built from the same name, such as
        // the minions' LayerMask.GetMask("Platforms").
        var platform = new GameObject("Platform") { layer = LayerMask.NameToLayer("Platforms") };
        platform.transform.position = new Vector3(x, y);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return platform;
    }

    /// <summary>A floor of the fire bird's tower standing at y, on a platform, its top boundary in the camera's.</summary>
    private static FenixRoomController Floor(float y, ProCamera2DNumericBoundaries camera)
    {
        // The slab's top is at y, so the floor's lava points at y and every other point, placed at
        // offsets above y, are measured from the walking surface.
        Platform(0, y - 0.5f, 40, 1);
        var room = new GameObject("Floor").AddComponent<FenixRoomController>();
        // Every floor's trigger boundaries get the same camera boundaries component, whose
        // UseTopBoundary flag the climb section checks.
        room.Camera2DTriggerBoundaries = room.gameObject.AddComponent<ProCamera2DTriggerBoundaries>();
        room.Camera2DTriggerBoundaries.NumericBoundaries = camera;
        // Four units above the floor. For the floor at y = 10 this is (0, 14), where the bird is
        // later expected to rest after its final hit.
        room.FloorCenter = Point(0, y + 4);
        room.WingsWavesTimeBetween = 0.2f;
        room.WingsWavesAmount = 2;
        room.WingsWavePrefab = Engine.NewPrefab("Wave");
        // With WingsWavesAmount 2 and these two wave points, the test expects four Wave clones
        // after one round of all attacks on the first floor.
        room.WingsWaveLeftPoint = Point(-6, y + 1);
        room.WingsWaveRightPoint = Point(6, y + 1);
        room.WingsWavesWindForce = 20;
        room.SwoopAmount = 2;
        room.SwoopSpeed = 40;
        room.SwoopRotationSpeed = 720;
        // The chained assignments make one side's start the other side's end. A swoop from the
        // left starts at (-8, y + 5), dips through (0, y + 1) and ends at (8, y + 5), and a swoop
        // from the right goes the reverse way.
        room.SwoopInitLeftPoint = room.SwoopFinalRightPoint = Point(-8, y + 5);
        room.SwoopMiddleLeftPoint = room.SwoopMiddleRightPoint = Point(0, y + 1);
        room.SwoopInitRightPoint = room.SwoopFinalLeftPoint = Point(8, y + 5);
        room.FeathersLeftPoint = Point(-6, y + 5);
        room.FeathersRightPoint = Point(6, y + 5);
        room.FeathersThrowLeftPoint = Point(-4, y + 5);
        room.FeathersThrowRightPoint = Point(4, y + 5);
        room.FeathersFlightsAmount = 2;
        room.FeathersSpeed = 20;
        room.FeathersTimeBetween = 0.1f;
        room.FeathersPrefab = Engine.NewPrefab("Feather");
        room.ProjectilesLeftPoint = Point(-6, y + 3);
        room.ProjectilesRightPoint = Point(6, y + 3);
        // Six projectiles per burst times two bursts gives the twelve Projectile clones the test
        // counts.
        room.ProjectilesAmountPerBurst = 6;
        room.ProjectilesBurstAmount = 2;
        room.ProjectilesBurstTimeBetween = 0.1f;
        room.ProjectilesPrefab = Engine.NewPrefab("Projectile");
        room.LavaLeftPoint = Point(-8, y);
        room.LavaRightPoint = Point(8, y);
        room.LavaFlightSpeed = 80;
        room.LavaFlightTimeBetween = 0.1f;
        room.NextFloorWaitTime = 0.4f;
        room.LavaRocksTimeBetween = 1;
        // Every rock size shares the one Rock prefab, so Count("Rock") counts rocks of all sizes
        // together.
        room.Lava10RockPrefab = room.Lava20RockPrefab = room.Lava30RockPrefab = room.Lava40RockPrefab = room.Lava50RockPrefab =
            room.Lava60RockPrefab = room.Lava70RockPrefab = Engine.NewPrefab("Rock");
        // The five rock points climb diagonally from (-6, y + 1) to (6, y + 5), one unit higher
        // for every three across.
        room.Lava1RockPoint = Point(-6, y + 1);
        room.Lava2RockPoint = Point(-3, y + 2);
        room.Lava3RockPoint = Point(0, y + 3);
        room.Lava4RockPoint = Point(3, y + 4);
        room.Lava5RockPoint = Point(6, y + 5);
        return room;
    }

    [Fact]
    public void TheFireBirdFightsEachFloorClimbsOnTheRisingLavaAndDiesIntoItsEndingAndSave()
    {
        World.InLevel();
        GameObject cameraObject = GameObject.Find("Main Camera");
        var camera = cameraObject.AddComponent<ProCamera2DNumericBoundaries>();
        cameraObject.AddComponent<ProCamera2D>();
        // Two floors ten units apart. Only the first gets a NextFloorHealthPercent (set to 50),
        // since the second floor is where the fight ends.
        FenixRoomController[] floors = { Floor(0, camera), Floor(10, camera) };
        floors[0].NextFloorHealthPercent = 50;
        // The lava starts asleep at y = -5. It is only activated once its trigger collider,
        // KillPlayerOnTouch and path are all in place.
        GameObject lavaObject = Scenes.Asleep("Lava", 0, -5);
        lavaObject.AddComponent<Animator>();
        lavaObject.AddComponent<BoxCollider2D>().size = new Vector2(40, 2);
        lavaObject.GetComponent<BoxCollider2D>().isTrigger = true;
        lavaObject.AddComponent<KillPlayerOnTouch>();
        MovingPlatform lava = lavaObject.AddComponent<MovingPlatform>();
        // Path points are offsets from the start at y = -5, so the stops are at -5 + 0 = -5, -5 +
        // 6 = 1 and -5 + 16 = 11. This is why the lava is later found at y = 1.
        lava.PathElements.AddRange(new[] { Vector3.zero, new Vector3(0, 6), new Vector3(0, 16) });
        lava.MovementSpeed = 2;
        lavaObject.SetActive(true);
        // The power fragment starts inactive; the death sequence is expected to activate it.
        GameObject indicator = new GameObject("Indicator"), fragment = Scenes.Asleep("Power fragment");
        Transform interphase = Point(0, 8), deadPoint = Point(-3, 11);
        // The test expects demo to play when the fight ends, and roomReset to play when the King
        // dies. It expects saved to play only for a bird created after the boss has been beaten.
        MMFeedbacks demo = Feedbacks("Demo dialog"), saved = Feedbacks("Boss already beaten"), roomReset = Feedbacks("Room reset");
        var kingIsDead = new GameObject("King is dead");
        // With roomReset handed to EventOnKingDie, the King's death in the lava at the end shows
        // up as a PlayCount above zero.
        kingIsDead.AddComponent<EventOnKingDie>().With("feedbacks", roomReset);
        Animator Particles(string name) => new GameObject(name).AddComponent<Animator>();
        GameObject boss = Scenes.Asleep("Fire bird", 0, 4);
        boss.AddComponent<Animator>();
        Health health = boss.AddComponent<Health>();
        boss.AddComponent<FreezeKingScript>();
        // Only easyHealth 30 is given, yet the test expects a maximum health of 60. All waits are
        // cut to tenths of a second so each stage finishes within the run limits below.
        FenixController bird = boss.AddComponent<FenixController>().With("easyHealth", 30).With("introTime", 0.2f).With("idleTime", 0.1f)
            .With("phaseChangeTime", 0.2f).With("timeBetweenAnimationAndFirstRock", 0.2f).With("timeBetweenRocksStartAndFirstPhoenixAttack", 0.2f)
            .With("timeWithIndicatorVisible", 0.1f).With("swoopWarningTime", 0.1f).With("featherWarningTime", 0.1f)
            .With("bulletHellwarningTime", 0.1f).With("timeBetweenSwoops", 0.1f).With("rooms", floors).With("lavaMovingPlatform", lava)
            .With("FloorLavaTrail", new GameObject("Trail")).With("FloorLavaTrailSmall", new GameObject("Small trail"))
            .With("demoActivateFungusFeedbacks", demo).With("endBossEventFeedbacks", saved).With("FB_KingisDead", kingIsDead.AddComponent<MMFeedbacks>())
            .With("projectileParticles", Particles("Projectile particles")).With("roomParticles", Particles("Room particles"))
            .With("interfaseAni", Particles("Interphase")).With("bulletHellInstantiatePoint", new GameObject("Bullet point"))
            .With("indicadorInterfase", indicator).With("interphaseCameraTarget", interphase.gameObject).With("deadPoint", deadPoint)
            .With("_powerfragment", fragment);
        // Activated only after every field is set, so the bird's startup sees a complete setup.
        boss.SetActive(true);
        Engine.Step();
        Assert.Equal(60, health.MaximumHealth);

        // The room's trigger starts the fight; on the first floor the bird uses each of its four attacks once.
        bird.StartBoss();
        // Starting the fight makes the level reload on the King's death and forbids the dark
        // portal. Both flags are checked again, flipped, after the defeat.
        Assert.True(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.False(LevelManager.Instance.DarkPortalAllowed);
        // Attacked records each status seen, the strongest wind on the King's character and the
        // bird's lowest height. Because the set ignores repeats, it returns true once statuses 5,
        // 11, 7 and 3 have each appeared at least once.
        var attacks = new HashSet<int>();
        float wind = 0, lowest = 100;
        bool Attacked()
        {
            attacks.Add(Status(boss));
            wind = Math.Max(wind, Math.Abs(KingVariables._Character.WindForce));
            lowest = Math.Min(lowest, boss.transform.position.y);
            return attacks.IsSupersetOf(new[] { 5, 11, 7, 3 });
        }
        // Attacked runs on every step of the loop, so wind and lowest keep updating for as long as
        // it lasts.
        RunUntil(Attacked, 30);

        // Hit below the floor's percent, it climbs after that attack: the camera takes the climb, rocks fall, the lava rises.
        health.Damage(15, King, 0, 0);
        // Attacked() comes first in the && so its records keep updating on every step. The loop
        // ends once the bird is in status 8 after finishing its attacks.
        RunUntil(() => Attacked() && Status(boss) == 8, 10);
        // During the climb the camera follows only the interphase point at (0, 8), between the
        // floors at 0 and 10.
        Assert.Equal(interphase, ProCamera2D.Instance.Targets.Single());
        Assert.Equal(4, Count("Wave"));
        Assert.Equal(12, Count("Projectile"));
        Assert.InRange(Count("Feather"), 2, 20);
        Assert.Equal(0.4f, wind, 3);
        // warned is or-assigned so that one sighting of the indicator counts even if it hides
        // again later. The loop then also waits for the lava to move upward.
        bool warned = false;
        RunUntil(() => (warned |= indicator.activeSelf) && lava.CurrentSpeed.y > 0, 5);
        // Between three and five rocks are alive at this moment, against five rock points.
        Assert.InRange(Count("Rock"), 3, 5);
        Assert.False(camera.UseTopBoundary);

        // The King reaches the next floor: the rocks stop there and go, the lava stays at its first stop.
        King.transform.position = new Vector3(0, 11);
        bird.NextFloorReached();
        Engine.Run(3.5f);
        Assert.Equal(0, Count("Rock"));
        // The lava is expected at -5 + 6 = 1, the first stop, rather than going on to 11.
        Assert.Equal(1f, lava.transform.position.y, 3);
        // After the climb the camera goes back to following only the King's own camera target.
        Assert.Equal(KingVariables._Character.CameraTarget.transform, ProCamera2D.Instance.Targets.Single());
        Assert.Equal(50, health.CurrentHealth);

        // The second floor's attacks, all up there; hit down to half, it ends the fight.
        attacks.Clear();
        lowest = 100;
        RunUntil(Attacked, 30);
        // 50 - 20 = 30, half of the 60 maximum.
        health.Damage(20, King, 0, 0);
        RunUntil(() => demo.PlayCount == 1, 15);
        Assert.True(lowest >= 10);
        Assert.True(health.Invulnerable);
        // (0, 14) is the FloorCenter of the floor at y = 10.
        Assert.Equal(new Vector3(0, 14), boss.transform.position);

        // The dialog that the demo feedbacks start holds the King and goes on with ResumeDemo: the defeat, the
        // fragment, then the save, which lets the King go.
        boss.GetComponent<FreezeKingScript>().FreezeKing();
        bird.ResumeDemo();
        Engine.Run(2.1f);
        Assert.True(ESAsync.Load("Progress.bossDefeated5", false));
        Assert.Equal(-1, Status(boss));
        // -3 is deadPoint's x, so the King has been moved to the dead point.
        Assert.Equal(-3f, King.transform.position.x, 3);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.True(LevelManager.Instance.DarkPortalAllowed);
        // After 2.1 + 5 seconds the fragment is shown but FenixDone is still absent. After 7 more
        // seconds it is saved and the King is back in the Normal condition.
        Engine.Run(5f);
        Assert.True(fragment.activeSelf);
        Assert.False(ESAsync.KeyExists("FenixDone"));
        Engine.Run(7f);
        Assert.True(ESAsync.Load("FenixDone", false));
        Assert.Equal(CharacterStates.CharacterConditions.Normal, KingVariables._Character.ConditionState.CurrentState);

        // The King dies in the lava: the room resets. A bird made again, once beaten, plays its aftermath.
        KingVariables._health.CurrentHealth = 30;
        King.transform.position = new Vector3(0, 1);
        Engine.Run(0.1f);
        Assert.True(KingVariables._Character.TotalDie);
        Assert.True(roomReset.PlayCount > 0);
        // The live bird never played saved; only a bird starting after the save does.
        Assert.Equal(0, saved.PlayCount);
        // The boss object is active, so the copy starts at once. The save from the earlier defeat
        // makes it play saved once.
        Object.Instantiate(boss);
        Engine.Step();
        Assert.Equal(1, saved.PlayCount);
    }

    /// <summary>A cradle boss asleep at (6, 4), in its first mode or its second, with its room's points and prefabs.</summary>
    private static CradleBossController Cradle(bool modeV2)
    {
        // Starts asleep at (6, 4) so the controller can be configured before it wakes.
        GameObject boss = Scenes.Asleep("Cradle boss", 6, 4);
        boss.AddComponent<Character>();
        boss.AddComponent<Health>();
        boss.AddComponent<BoxCollider2D>();
        // The contact damage sits in a child, which is why the test later reaches it with
        // GetComponentInChildren to check it is off after death.
        Part<DamageOnTouch>(boss, "Contact damage");
        GameObject finger = Engine.NewPrefab("Finger");
        // The test expects six Spawned.Positions after the finger attack, one for each of the six
        // finger slots, which all point at this one prefab.
        finger.AddComponent<Spawned>();
        var fingerPrefab = finger.AddComponent<CradleBossFingerController>().With("speed", 20f).With("lifeTime", 0.5f);
        var bouncing = Engine.NewPrefab("Bouncing laser").AddComponent<CradleBossBouncingLaserController>().With("speed", 5f);
        GameObject turret = Engine.NewPrefab("Turret");
        turret.AddComponent<Health>();
        turret.AddComponent<AIBrain>();
        // The turret's and saw's colliders start off. The second-mode test waits for the turret's
        // collider to turn on and expects each saw's collider on.
        turret.AddComponent<BoxCollider2D>().enabled = false;
        GameObject saw = Engine.NewPrefab("Saw");
        saw.AddComponent<CircleCollider2D>().enabled = false;
        saw.AddComponent<MovingPlatform>();
        saw.AddComponent<Animator>();
        // easyHealth 300 with a single health phase at 50: the test's 150 hit brings it to 300 -
        // 150 = 150, after which the bouncing laser is expected.
        CradleBossController cradle = boss.AddComponent<CradleBossController>().With("modeV2", modeV2).With("easyHealth", 300)
            .With("healthPhases", new[] { 50f }).With("attacksAmount", 1).With("fingerBottomLeftOrigin", Point(-10, -2))
            .With("fingerTopRightOrigin", Point(10, 12)).With("fingerBottomLeftCut", Point(-2, 0)).With("fingerTopRightCut", Point(2, 2))
            .With("fingerPrefab1", fingerPrefab).With("fingerPrefab2", fingerPrefab).With("fingerPrefab3", fingerPrefab)
            .With("fingerPrefab4", fingerPrefab).With("fingerPrefab5", fingerPrefab).With("fingerPrefab6", fingerPrefab)
            .With("preFingersFeedbacks", Feedbacks("Pre fingers")).With("chargeAmount", 2f).With("chargeSpeed", 40f)
            .With("chargeGoStartPointSpeed", 40f).With("turret", turret.AddComponent<TurretEnemy>()).With("turretCenterSpawn", Point(0, 8))
            .With("chargeLeftPoint", Point(-8)).With("chargeRightPoint", Point(8)).With("centerPoint", Point(0, 4))
            .With("handsGoCenterPointSpeed", 40f).With("laserActive", 0.8f).With("rotatingLaserGoCenterPointSpeed", 40f)
            .With("rotatingLaserPoint", Point(0, 2)).With("movingDamageSpawnPositionUp", Point(0, 10))
            .With("movingDamageSpawnPositionDown", Point(0, -1)).With("movingDamageUp", saw).With("movingDamageDown", saw)
            .With("underLaserController", Engine.NewPrefab("Rotating laser").AddComponent<UnderLaserController>())
            .With("bouncingLaserPrefab", bouncing).With("bouncingLaserFeedbacks", Feedbacks("Bouncing laser"))
            .With("_animator", boss.AddComponent<Animator>()).With("_cablesAnimator", Part<Animator>(boss, "Cables"))
            .With("rightDamage", Scenes.Asleep("Right damage")).With("leftDamage", Scenes.Asleep("Left damage"))
            .With("laserShotSpawn", new GameObject("Laser shot")).With("deathBossV2", Scenes.Asleep("Dead cradle"));
        return cradle;
    }

    [Fact]
    public void TheCradleBossAttacksEvenlyFiresItsLaserAtItsThresholdAndDiesInEachModeSavingHowItDied()
    {
        World.InLevel();
        // With four hearts saved, the test expects the King's current health to be saved as 120
        // once the level starts.
        ESAsync.Save("nHearts", 4);
        Animator room = new GameObject("BossRoomAnim").AddComponent<Animator>();
        // Both monologues start inactive. After a death left of the King, only the left one is
        // expected active.
        GameObject leftMonologue = Scenes.Asleep("MonologueKingLeft"), rightMonologue = Scenes.Asleep("MonologueKingRight");
        CradleBossController cradle = Cradle(false);
        Health health = cradle.GetComponent<Health>();
        cradle.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal(120, ESAsync.Load("currentHealth", 0));
        Assert.True(LevelManager.Instance.ReloadLevelOnPlayerDeath);

        // Its four attacks come once each: the fingers, the charge, the hands with the room's lasers, the rotating
        // laser. Hit to half, it fires its bouncing laser next.
        var attacks = new HashSet<int>();
        // roomStates collects the room animator's status integer on each step, expected to take
        // exactly the values 0, 1 and 2.
        var roomStates = new HashSet<int>();
        bool rotating = false;
        bool Watch()
        {
            attacks.Add(Status(cradle));
            roomStates.Add(room.GetInteger("status"));
            // Or-assigned because the rotating laser is gone again by the time the loop ends, as
            // the later Null check shows.
            rotating |= Object.FindObjectOfType<UnderLaserController>() != null;
            return attacks.IsSupersetOf(new[] { 2, 9, 4, 6 });
        }
        RunUntil(Watch, 30);
        health.Damage(150, King, 0, 0);
        RunUntil(() => Watch() && Object.FindObjectOfType<CradleBossBouncingLaserController>() != null, 10);
        // Spawned.Positions keeps one entry per spawn, so exactly six shows one finger round, and
        // the sixth entry's position is checked as well.
        Assert.Equal(6, Spawned.Positions.Count);
        Assert.Equal(new Vector3(0, -29), Spawned.Positions[5]);
        Assert.Equal(new[] { 0, 1, 2 }, roomStates.OrderBy(s => s));
        Assert.True(rotating);
        Assert.Null(Object.FindObjectOfType<UnderLaserController>());

        // The hit that would kill it is taken back; it dies once the attack is over, left of the King.
        King.transform.position = new Vector3(9, 1);
        health.Damage(150, King, 0, 0);
        // A second 150 would reach zero, but health stays at 150. The death comes only once the
        // bouncing-laser attack is over.
        Assert.Equal(150, health.CurrentHealth);
        RunUntil(() => Status(cradle) == -1, 10);
        Assert.Null(Object.FindObjectOfType<CradleBossBouncingLaserController>());
        Assert.False(cradle.GetComponentInChildren<DamageOnTouch>().enabled);
        Assert.True(ESAsync.Load("Progress.bossDefeated7", false));
        // After 19 seconds the body's collider is off and the left-side result is saved.
        Engine.Run(19f);
        Assert.False(cradle.GetComponent<Collider2D>().enabled);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        Assert.True(ESAsync.Load("CradleBossDiedLeft", false));
        Assert.False(ESAsync.KeyExists("CradleBossDiedRight"));
        Assert.True(leftMonologue.activeSelf);
        Assert.False(rightMonologue.activeSelf);

        // In its second mode, saws run and its charge brings in a turret; its death clears the room's hazards.
        var missile = new GameObject("Missile").AddComponent<MissileController>();
        Part<DamageOnTouch>(missile.gameObject, "Missile damage");
        GameObject mine = new GameObject("Mine");
        mine.AddComponent<MineEnemyController>();
        CradleBossController second = Cradle(true);
        second.gameObject.SetActive(true);
        // The ?. guards the steps before any turret exists.
        RunUntil(() => Object.FindObjectOfType<TurretEnemy>()?.GetComponent<Collider2D>().enabled == true, 30);
        TurretEnemy turret = Object.FindObjectOfType<TurretEnemy>();
        Assert.Equal(-2.87f, turret.transform.localPosition.y, 3);
        MovingPlatform[] saws = Object.FindObjectsOfType<MovingPlatform>();
        // The up and down saws come from the same Saw prefab, so two MovingPlatforms are expected,
        // each at speed 30 with its circle collider on.
        Assert.Equal(2, saws.Length);
        Assert.All(saws, saw => Assert.True(saw.MovementSpeed == 30 && saw.GetComponent<CircleCollider2D>().enabled));
        // 300 equals its easyHealth, so this single hit kills it.
        second.GetComponent<Health>().Damage(300, King, 0, 0);
        RunUntil(() => Status(second) == -2, 10);
        Assert.True(room.GetBool("DeathV2"));
        Assert.Null(missile.GetComponentInChildren<DamageOnTouch>());
        Assert.True(mine == null);
        Assert.True(turret.AIBrain == null);
        // After four seconds the saws and turret are gone. A destroyed Unity object compares equal
        // to null, which is what the turret check relies on.
        Engine.Run(4f);
        Assert.Empty(Object.FindObjectsOfType<MovingPlatform>());
        Assert.True(turret == null);
        Engine.Run(13.4f);
        Assert.True(second.Read<GameObject>("deathBossV2").activeSelf);
        Assert.True(ESAsync.Load("CradleBossDeadV2", false));
        // The second mode saves bossDefeated15, where the first saved bossDefeated7.
        Assert.True(ESAsync.Load("Progress.bossDefeated15", false));
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
    }

    /// <summary>A minion's config, of its private type of that name, its fields set from the pairs.</summary>
    private static object MinionConfig(string type, params object[] fields)
    {
        // The type is looked up among the controller's non-public nested types by name and made
        // with its parameterless constructor. Fields follow as name, value pairs, so ("duration",
        // 0.3f) sets duration to 0.3.
        object config = Activator.CreateInstance(typeof(UnderseaBossMinionController).GetNestedType(type, BindingFlags.NonPublic));
        for (int i = 0; i < fields.Length; i += 2) config.With((string)fields[i], fields[i + 1]);
        return config;
    }

    /// <summary>A minion of the undersea core, docked under the fused body, at x; both of its phases play alike.</summary>
    private static UnderseaBossMinionController Minion(string name, float x, Rigidbody2D fused, UnderseaBossController core)
    {
        var minion = new GameObject(name);
        // Parenting with worldPositionStays false and then setting the world position places the
        // minion at (x, 6) whatever the fused body's transform is.
        minion.transform.SetParent(fused.transform, false);
        minion.transform.position = new Vector3(x, 6);
        minion.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        minion.GetComponent<Rigidbody2D>().gravityScale = 0;
        minion.AddComponent<BoxCollider2D>();
        // Not destroyed on death, so the same object can revive.
        minion.AddComponent<Health>().DestroyOnDeath = false;
        minion.AddComponent<DamageOnTouch>();
        int platforms = LayerMask.GetMask("Platforms");
        // One config object is used for both joining and disjoining.
        object join = MinionConfig("JoinConfig", "rotationDuration", 0.2f, "goVerticalDuration", 0.2f, "goHorizontalDuration", 0.2f);
        object phase = MinionConfig("PhaseConfig",
            "greenStateConfig", MinionConfig("GreenStateConfig", "lookRotationSpeed", 180f, "timeBeforeShield", 0.1f, "duration", 0.3f),
            "purpleStateConfig", MinionConfig("PurpleStateConfig", "lookRotationSpeed", 180f, "laserHitLayers", (LayerMask)platforms,
                "laserMaxDistance", 20f, "numberOfShoot", 1, "laserShootingDuration", 0.3f),
            "blueStateConfig", MinionConfig("BlueStateConfig", "lookRotationSpeed", 180f, "aimRotationSpeed", 360f, "shotHitLayers",
                (LayerMask)platforms, "shotMaxDistance", 3f, "shotSpeed", 20f, "timeBetweenDamageTrail", 0.05f, "retreatSpeed", 20f),
            "deathAndReviveStateConfig", MinionConfig("DeathAndReviveStateConfig", "timeBeforeRevive", 0.5f, "goInitPosDuration", 0.3f),
            "joinConfig", join, "disjoinConfig", join);
        // Array.CreateInstance builds an array of the private phase type, which the test cannot
        // name. Both slots hold the same config, so both phases play alike.
        Array phases = Array.CreateInstance(phase.GetType(), 2);
        phases.SetValue(phase, 0);
        phases.SetValue(phase, 1);
        Animator laser = Part<Animator>(minion, "Laser");
        Part<ParticleSystem>(laser.gameObject, "Impact particles");
        // The join point is half a unit toward the center: -3.5 for the minion at -4 and 3.5 for
        // the one at 4. The laser impact point starts at the minion's own spot.
        Transform joinPoint = Point(x < 0 ? x + 0.5f : x - 0.5f, 6), impact = Point(x, 6);
        joinPoint.SetParent(minion.transform);
        impact.SetParent(laser.transform);
        Collider2D shield = Part<BoxCollider2D>(minion, "Shield");
        shield.enabled = false;
        BoxCollider2D laserCollider = Part<BoxCollider2D>(laser.gameObject, "Laser hit");
        laserCollider.enabled = false;
        // roomCenter is read from the core, so the core must have its roomCenter set before this
        // is called.
        return minion.AddComponent<UnderseaBossMinionController>().With("phasesConfig", phases).With("easyHealth", 20)
            .With("damageTrailPrefab", Engine.NewPrefab("Minion trail").transform).With("mainBoss", core).With("joinPoint", joinPoint)
            .With("joinParent", fused.transform).With("shieldRenderer", Part<MeshRenderer>(minion, "Shield look")).With("shieldCollider", shield)
            .With("laserSprite", Part<SpriteRenderer>(laser.gameObject, "Beam")).With("laserAnimator", laser).With("laserCollider", laserCollider)
            .With("laserImpact", impact).With("shieldRayAnimator", Part<Animator>(minion, "Shield ray"))
            .With("shieldRaySprite", Part<SpriteRenderer>(minion, "Shield ray sprite")).With("shieldRaySpriteChild", Part<SpriteRenderer>(minion, "Shield ray child"))
            .With("roomCenter", core.Read<Transform>("roomCenter"));
    }

    /// <summary>
    /// A minion counts as shielded only when its shield collider is on and its health is
    /// invulnerable.
    /// </summary>
    private static bool Shielded(UnderseaBossMinionController minion) =>
        minion.Read<Collider2D>("shieldCollider").enabled && minion.GetComponent<Health>().Invulnerable;

    /// <summary>An arena of one wave: two enemies, at (-6, 1) and (6, 1).</summary>
    private static ArenaSystem Arena()
    {
        GameObject enemy = Engine.NewPrefab("Arena enemy");
        enemy.AddComponent<AIBrain>();
        GameObject arena = Scenes.Asleep("Arena");
        Health prefab = enemy.AddComponent<Health>();
        // The same Health prefab appears twice in the one wave, once for each spawn point.
        var wave = new ArenaSystem.Wave { enemies = new[] { prefab, prefab } };
        return arena.AddComponent<ArenaSystem>().With("waves", new[] { wave }).With("spawnPoints", new[] { Point(-6, 1), Point(6, 1) });
    }

    private static void KillArenaEnemies()
    {
        // Only clones are hit, found by their "(Clone)" name, and each takes 100 damage.
        foreach (Health enemy in Object.FindObjectsOfType<Health>().Where(h => h.name == "Arena enemy(Clone)")) enemy.Damage(100, King, 0, 0);
    }

    [Fact]
    public void TheUnderseaCoreFusesItsMinionsToAttackAndHealOpensWhenBothFallAndDiesAfterItsLastPhase()
    {
        World.InLevel();
        // Walls at x = ±10, 14 tall around y = 6, plus a ceiling at y = 13, close the room around
        // the center at (0, 6). They give the fleeing body walls to bounce from.
        Platform(-10, 6, 1, 14);
        Platform(10, 6, 1, 14);
        Platform(0, 13, 21, 1);
        ArenaSystem arena = Arena();
        arena.gameObject.SetActive(true);
        GameObject core = Scenes.Asleep("Undersea core", 0, 10);
        Animator animator = core.AddComponent<Animator>();
        Health health = core.AddComponent<Health>();
        health.DestroyOnDeath = false;
        // The core starts invulnerable; the fight later waits for it to become invulnerable again
        // after its open window.
        health.Invulnerable = true;
        core.AddComponent<BoxCollider2D>();
        var fusedObject = new GameObject("Fused minions");
        fusedObject.transform.SetParent(core.transform, false);
        fusedObject.transform.position = new Vector3(0, 6);
        Rigidbody2D fused = fusedObject.AddComponent<Rigidbody2D>();
        fused.bodyType = RigidbodyType2D.Kinematic;
        fusedObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        fusedObject.AddComponent<Health>().DestroyOnDeath = false;
        // Each phase gets its own battery, so the test can read how far each phase's battery has
        // gone.
        var batteries = new Animator[2];
        var phases = new UnderseaBossController.PhaseConfig[2];
        var audio = new GameObject("Timer").AddComponent<AudioSource>();
        // Spawned on the wave prefab lets the test count waves through Spawned.Positions.
        var wave = Engine.NewPrefab("Wave").AddComponent<UnderseaBossWaveController>().With("activeDuration", 0.2f);
        wave.gameObject.AddComponent<Spawned>();
        GameObject beam = Engine.NewPrefab("Beam");
        var beams = beam.AddComponent<UnderseaBossEnemyBeam>().With("beamSprite", beam.AddComponent<SpriteRenderer>());
        var timer = audio.gameObject.AddComponent<TimerPuzzlePichtAudio>().With("audioSource", audio);
        var sentinel = Engine.NewPrefab("Sentinel laser");
        sentinel.AddComponent<Animator>();
        var sentinels = sentinel.AddComponent<LaserCentinelController>();
        for (int i = 0; i < 2; i++)
        {
            batteries[i] = new GameObject("Battery " + i).AddComponent<Animator>();
            phases[i] = new UnderseaBossController.PhaseConfig
            {
                battery = batteries[i].gameObject.AddComponent<UnderseaBossBatteryController>().With("animator", batteries[i]),
                greenStateConfig = new UnderseaBossController.GreenStateConfig
                {
                    timeBeforeHealingCast = 0.2f, healingCastDuration = 6, healingAmount = 50, repulseMaxDistance = 16, repulseMaxSpeed = 16,
                    wallBounceForce = 4, arenaSystem = arena, minionsPosition = Point(6, 3),
                    enemyBeamPrefab = beams, timerAudio = timer
                },
                purpleStateConfig = new UnderseaBossController.PurpleStateConfig
                {
                    goCenterSpeed = 20, wavesAmount = 2, targetAngle = new Vector2(-135, -45), openAngle = new Vector2(30, 60), loadDuration = 0.5f,
                    wavePrefab = wave
                },
                blueStateConfig = new UnderseaBossController.BlueStateConfig { moveSpeed = 10, duration = 1.5f, timeBetweenDamageTrail = 0.1f },
                vulnerableStateConfig = new UnderseaBossController.VulnerableStateConfig
                {
                    duration = 3, laserCentinelPrefab = sentinels, laserCentinelSpawnPosition = Point(0, 12)
                },
                joinConfig = new UnderseaBossController.JoinConfig { attackToJoin = 2, attackToDisjoin = 2 }
            };
        }
        MMFeedbacks totalDeath = Feedbacks("Total death");
        UnderseaBossController boss = core.AddComponent<UnderseaBossController>().With("phasesConfig", phases).With("easyHealth", 100)
            .With("timeToDisableAlarmOnDeath", 1f).With("damageTrailPrefab", Engine.NewPrefab("Trail").transform).With("minionsJoined", fused)
            .With("lightIKTarget", Point(0, 0)).With("totalDeathFeedbacks", totalDeath).With("roomCenter", Point(0, 6));
        // Each minion needs the other, so otherMinion is set on both once both exist, and the core
        // gets both after that.
        UnderseaBossMinionController left = Minion("Left minion", -4, fused, boss), right = Minion("Right minion", 4, fused, boss);
        left.With("otherMinion", right);
        right.With("otherMinion", left);
        boss.With("leftMinion", left).With("rightMinion", right);
        core.SetActive(true);
        Engine.Step();
        // The minions wait inactive until the fight brings them in.
        Assert.False(left.gameObject.activeSelf);

        // The room starts the fight, its dialog lets it go on; the minions come in and one shields the other a while.
        boss.Play();
        Engine.Step();
        // The fight stays in its Dialog state until UnPause is called.
        Assert.Equal(UnderseaBossController.State.Dialog, boss.CurrentState);
        boss.UnPause();
        Engine.Run(9.6f);
        Assert.True(left.gameObject.activeSelf && right.gameObject.activeSelf);
        Assert.True(LevelManager.Instance.ReloadLevelOnPlayerDeath);
        RunUntil(() => Shielded(left) || Shielded(right), 15);
        Health shielded = (Shielded(left) ? left : right).GetComponent<Health>();
        // The shield holds: 10 damage leaves the minion at its full 20.
        shielded.Damage(10, King, 0, 0);
        Assert.Equal(20, shielded.CurrentHealth);
        RunUntil(() => !shielded.Invulnerable, 0.4f);

        // After two attacks each they fuse: at full health the core attacks with its waves and its bounces, then they part.
        RunUntil(() => left.Joined && right.Joined, 20);
        Assert.True(fused.GetComponent<Collider2D>().enabled);
        RunUntil(() => !left.Joined && !right.Joined, 30);
        // Two Wave spawns match wavesAmount 2.
        Assert.Equal(2, Spawned.Positions.Count);
        Assert.True(animator.GetBool("RicoImpact"));
        Assert.True(Count("Trail") > 0);

        // Both minions fall at once: the core opens to hits, with its laser, and they come back.
        void KillMinions(float between = 0)
        {
            // Waits until both minions are playing and hittable, then deals each its full 20. The
            // optional gap between the hits lets the later call land the second hit late.
            RunUntil(() => left.Playing && right.Playing && !left.GetComponent<Health>().Invulnerable && !right.GetComponent<Health>().Invulnerable, 20);
            left.GetComponent<Health>().Damage(20, King, 0, 0);
            Engine.Run(between);
            right.GetComponent<Health>().Damage(20, King, 0, 0);
            Engine.Run(1.1f);
            Assert.Equal(UnderseaBossController.State.Vulnerable, boss.CurrentState);
            Assert.True(core.GetComponent<Collider2D>().enabled);
            Assert.NotNull(Object.FindObjectOfType<LaserCentinelController>());
        }
        KillMinions();
        Assert.Equal(UnderseaBossMinionController.State.Death, left.CurrentState);
        // 100 - 40 leaves 60, which is checked again after the failed heal. The hit marks the
        // first phase's battery.
        health.Damage(40, King, 0, 0);
        Assert.True(batteries[0].GetBool("hit"));
        // The core turning invulnerable again ends its open window, and the dead minion is then
        // reviving.
        RunUntil(() => health.Invulnerable, 3);
        Assert.Equal(UnderseaBossMinionController.State.Revive, left.CurrentState);

        // Hurt, it fuses them to heal: the arena's enemies come, each with its beam, while the body flees the King,
        // turning from him again after each wall. Its enemies killed, the arena ends with no heal and the fight goes on.
        RunUntil(() => Object.FindObjectsOfType<UnderseaBossEnemyBeam>().Length == 2, 30);
        Assert.True(audio.isPlaying);
        float nearest = float.MaxValue;
        // Over 150 steps it tracks the signed gap fused.x - King.x. A minimum above 2 means the
        // body stayed more than two units to the King's right the whole time.
        for (int i = 0; i < 150; i++, Engine.Step()) nearest = Math.Min(nearest, fused.position.x - King.transform.position.x);
        Assert.True(nearest > 2, $"{nearest}");
        KillArenaEnemies();
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<UnderseaBossEnemyBeam>());
        // Either status 3 or 5 on the first minion ends the wait.
        RunUntil(() => animator.GetInteger("Minion1status") is 3 or 5, 3);
        // Still 60: the arena ended before the heal of 50 could be applied.
        Assert.Equal(60, health.CurrentHealth);
        Assert.False(audio.isPlaying);

        // Broken in that attack, the fused body stops at once, and the attack with it.
        int waves = Spawned.Positions.Count;
        fused.GetComponent<Health>().Damage(100, King, 0, 0);
        Engine.Run(1.6f);
        Assert.Equal(Vector2.zero, fused.velocity);
        Assert.Equal(waves, Spawned.Positions.Count);

        // Down again after they part, the second minion falling in the last frame before the first gets up again, which
        // then attacks. The core loses its first phase's battery to its next one, then its last, and dies, ending that attack.
        RunUntil(() => !left.Joined && !right.Joined && left.Playing, 30);
        // A gap of 1.48 seconds between the two kills places the second fall in the last frame
        // before the first minion gets up.
        KillMinions(1.48f);
        Collider2D laser = left.Read<BoxCollider2D>("laserCollider");
        // The minion counts as attacking while its laser collider is on or its body's rotation is
        // frozen.
        bool Attacking() => laser.enabled || left.GetComponent<Rigidbody2D>().freezeRotation;
        RunUntil(Attacking, 3);
        // 60 - 60 reaches zero in the first phase. Instead of dying, the core moves to its second
        // phase: the first battery reads 2, the second 1, and health is back at 100.
        health.Damage(60, King, 0, 0);
        Assert.Equal(2, batteries[0].GetInteger("status"));
        Assert.Equal(1, batteries[1].GetInteger("status"));
        Assert.Equal(100, health.CurrentHealth);
        // 100 damage ends the last phase, and the defeat is saved at once.
        health.Damage(100, King, 0, 0);
        Assert.True(ESAsync.Load("Progress.bossDefeated9", false));
        Assert.Equal(UnderseaBossMinionController.State.TotalDeath, left.CurrentState);
        // The minion's attack stops in the same frame as the core's death.
        Assert.False(Attacking());
        // 1.1 seconds later the core and room animators read status 3 and the laser sentinel is
        // gone. After 10.6 more, the total-death feedback has played once.
        Engine.Run(1.1f);
        Assert.Equal(3, animator.GetInteger("status"));
        Assert.Equal(3, animator.GetInteger("roomstatus"));
        Assert.Null(Object.FindObjectOfType<LaserCentinelController>());
        Engine.Run(10.6f);
        Assert.Equal(1, totalDeath.PlayCount);
        Assert.False(LevelManager.Instance.ReloadLevelOnPlayerDeath);
    }

    [Fact]
    public void TheMovingRoomsPuzzleRearmsItsArenaPausedEachTimeItsEnemiesAreKilled()
    {
        World.InLevel();
        ArenaSystem arena = Arena();
        GameObject puzzle = Scenes.Asleep("Moving rooms");
        // The moving room is a child of the puzzle object.
        Part<MovingRoom>(puzzle, "Room");
        puzzle.AddComponent<UnderSeaPuzzle>().With("arenaSystem", arena);
        // The arena wakes before the puzzle, so its enemies exist when the puzzle starts.
        arena.gameObject.SetActive(true);
        puzzle.SetActive(true);
        Engine.Step();
        AIBrain[] first = Object.FindObjectsOfType<AIBrain>();
        Assert.Equal(2, first.Length);
        // Both spawned enemies start with their brains paused.
        Assert.All(first, brain => Assert.False(brain.BrainActive));

        KillArenaEnemies();
        Engine.Step();
        AIBrain[] next = Object.FindObjectsOfType<AIBrain>();
        Assert.Equal(2, next.Length);
        // The first pair is destroyed and compares to null; a new, still paused pair takes its
        // place.
        Assert.All(first, brain => Assert.True(brain == null));
        Assert.All(next, brain => Assert.False(brain.BrainActive));
        Assert.False(arena.Ended);
        // The arena does not end and reports every enemy as surviving, since it was rearmed
        // instead of finished.
        Assert.Equal(1f, arena.EnemiesSurvivedPercent());
    }
}
