/*
 * Tests for scripts that react through 2D physics: trigger overlaps, rigidbody velocities and
 * forces. Scene.Body places a body at x, y with an optional tag, and Engine.Step advances one
 * frame. The velocity assertions are written for a fixed step of 0.02 s, so each expected number
 * is a per-step change times the number of steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PhysicsScriptsTests : EngineTest
{
    [Fact]
    public void DestroyObjectOnCollideDestroysTaggedIntrudersAndSpawnsTheEffectThere()
    {
        GameObject splash = Engine.NewPrefab("Splash");
        splash.AddComponent<Spawned>();
        GameObject pit = Scenes.Asleep("Pit");
        var pitBox = pit.AddComponent<BoxCollider2D>();
        pitBox.isTrigger = true;
        pitBox.size = new Vector2(10, 10);
        // Only objects tagged "Enemy" are destroyed; the "Player" body inside the same box
        // survives.
        pit.AddComponent<DestroyObjectOnCollide>().With("useTag", true).With("tagToDestroy", "Enemy").With("collisionPrefab", splash);
        pit.SetActive(true);
        GameObject enemy = Scene.Body("Enemy", 1, 2, tag: "Enemy");
        GameObject player = Scene.Body("King", -1, -2, tag: "Player");

        Engine.Step();

        Assert.True(enemy == null);
        Assert.True(player != null);
        // The splash appears where the enemy was, at (1, 2), not at the pit.
        Assert.Equal(new[] { new Vector3(1, 2) }, Spawned.Positions);
    }

    [Fact]
    public void FollowArrowTurnsItsArrowToTheFirstTargetOnly()
    {
        GameObject arrow = Scene.Body("Arrow", 0, 0, 0.2f);
        var sensor = new GameObject("Sensor");
        sensor.transform.SetParent(arrow.transform, false);
        var area = sensor.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(10, 10);
        sensor.AddComponent<FollowArrowController>();
        GameObject bat = Scene.Body("Bat", 3, 3);
        // The offset moves the bat's box centre to (3, 4), and atan2(4, 3) is 53.13 degrees. The
        // arrow therefore aims at the collider, not at the transform.
        bat.GetComponent<BoxCollider2D>().offset = new Vector2(0, 1);

        Engine.Step();
        Assert.Equal(53.13f, arrow.transform.eulerAngles.z, 2);

        Scene.Body("Second bat", -3, 3);
        Engine.Step();
        // A second bat in range does not change the angle: the first target is kept.
        Assert.Equal(53.13f, arrow.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void JumperOffSwapsTheJumpersForThePlatformWhenTheKingEnters()
    {
        var jumpers = new List<GameObject> { new GameObject("Jumper 1"), new GameObject("Jumper 2") };
        GameObject platform = Scenes.Asleep("Platform");
        var zone = new GameObject("Zone");
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        var jumperOff = zone.AddComponent<JumperOff>();
        jumperOff.listJumpers = jumpers;
        jumperOff.plattform = platform;
        // A body without the Player tag leaves the jumpers in place.
        Scene.Body("Bat", 0.5f, 0);
        Engine.Step();
        Assert.True(jumpers[0].activeSelf);

        Scene.Body("King", 0, 0.5f, tag: "Player");
        Engine.Step();

        Assert.False(jumpers[0].activeSelf || jumpers[1].activeSelf);
        Assert.True(platform.activeSelf);
    }

    [Fact]
    public void StartFightSpawnsTheBossEightSecondsAfterTheKingEnters()
    {
        GameObject boss = Engine.NewPrefab("Alexander");
        boss.AddComponent<Spawned>();
        var trigger = new GameObject("Fight trigger");
        trigger.transform.position = new Vector3(20, 5);
        var box = trigger.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        trigger.AddComponent<StartFight>().bossAlexander = boss;
        Scene.Body("King", 20, 5, tag: "Player");

        Engine.Step();
        // The trigger box is switched off in the frame the King enters, so it fires only once.
        Assert.False(box.enabled);
        Engine.Run(7.9f);
        // No boss exists at 7.9 s. By 8.1 s one has spawned at the trigger's position (20, 5).
        Assert.Empty(Spawned.Positions);
        Engine.Run(0.2f);

        Assert.Equal(new[] { new Vector3(20, 5) }, Spawned.Positions);
    }

    [Fact]
    public void InitialForceSetsTheVelocityOnceAndLetsTheAddedForceAct()
    {
        GameObject stone = Scenes.Asleep("Stone");
        stone.AddComponent<InitialForce2D>()
            .With("applyForce", true).With("forceMode", ForceMode2D.Impulse).With("force", new Vector2(0, 2))
            .With("applyVelocity", true).With("velocity", new Vector2(3, 5));
        // No line adds this Rigidbody2D, so it comes with InitialForce2D.
        var body = stone.GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        stone.SetActive(true);

        Engine.Step();
        Engine.Step();

        // The velocity is set to (3, 5), and the impulse of 2 on the default mass of 1 adds 2 to
        // y. The component then removes itself.
        Assert.Equal(new Vector2(3, 7), body.velocity);
        Assert.Null(stone.GetComponent<InitialForce2D>());
    }

    [Fact]
    public void FakeGravityPullsHeavierBodiesHarder()
    {
        GameObject crate = Scenes.Asleep("Crate");
        var body = crate.AddComponent<Rigidbody2D>();
        body.mass = 2f;
        body.gravityScale = 0f;
        crate.AddComponent<FakeGravity2D>();
        crate.SetActive(true);

        Engine.Step();
        Engine.Step();

        // Per 0.02 s step, velocity drops by 9.81 × mass × 0.02, which is 0.3924 for mass 2. Two
        // steps give -0.7848.
        Assert.Equal(-9.81f * 2f * 0.02f * 2, body.velocity.y, 4);
    }

    [Fact]
    public void ItemDropLaunchesASpawnedCopyOrTheSceneItemUpwards()
    {
        GameObject heart = Engine.NewPrefab("Heart");
        heart.AddComponent<Rigidbody2D>().gravityScale = 0f;
        heart.AddComponent<Spawned>();
        GameObject sceneKey = Scenes.Asleep("Key");
        Rigidbody2D keyBody = sceneKey.AddComponent<Rigidbody2D>();
        keyBody.gravityScale = 0f;
        var chest = new GameObject("Chest").AddComponent<ItemDropScript>().With("itemToDropPrefab", heart);
        chest.transform.position = new Vector3(6, 1);
        var keyChest = new GameObject("Key chest").AddComponent<ItemDropScript>().With("itemToDropPrefab", sceneKey).With("itemInScene", true);

        chest.Drop();
        keyChest.Drop();
        Engine.Step();

        // The prefab copy appears at the chest, (6, 1), and is launched straight up at 10 to 15
        // units/s.
        Assert.Equal(new[] { new Vector3(6, 1) }, Spawned.Positions);
        Rigidbody2D copy = Object.FindObjectOfType<Spawned>().GetComponent<Rigidbody2D>();
        Assert.Equal(0f, copy.velocity.x);
        Assert.InRange(copy.velocity.y, 10f, 15f);
        // With itemInScene set, the existing key is woken and launched instead of a copy being
        // made.
        Assert.True(sceneKey.activeSelf);
        Assert.InRange(keyBody.velocity.y, 10f, 15f);
    }
}
