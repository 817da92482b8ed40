/*
 * Tests for small gameplay scripts, each built on bare GameObjects without a level. Objects from
 * Scenes.Asleep are only woken with SetActive(true) after their components and fields are set
 * through With, so Awake and OnEnable see those values. Prefabs that carry Spawned record where
 * each copy appears in Spawned.Positions, and the spawning tests count and place those entries.
 * Engine.Step and Engine.Run advance frames and game time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using Xunit;

public class ObjectScriptsTests : EngineTest
{
    [Fact]
    public void DisableInBuildTurnsItsObjectOffAsItWakes()
    {
        GameObject debugPanel = Scenes.Asleep("Debug panel");
        // The component goes on while the object is asleep, so waking it is what triggers it.
        debugPanel.AddComponent<DisableInBuild>();

        debugPanel.SetActive(true);

        Assert.False(debugPanel.activeSelf);
    }

    [Fact]
    public void DissapearPlatformShowsFirstThenTogglesOnEachSwitch()
    {
        // After its first frame the platform is active, but its visible flag is false. Each
        // switchState then flips whether the object is active.
        var platform = new GameObject("Platform").AddComponent<DissapearPlatform>();

        Engine.Step();
        Assert.True(platform.gameObject.activeSelf);
        Assert.False(platform.visible);

        platform.switchState();
        Assert.False(platform.gameObject.activeSelf);

        platform.switchState();
        Assert.True(platform.gameObject.activeSelf);
    }

    [Fact]
    public void InstantiateGameobjectSpawnsOnEveryEnableAndOnCall()
    {
        GameObject prefab = Engine.NewPrefab("Sparks");
        prefab.AddComponent<Spawned>();
        GameObject prefab2 = Engine.NewPrefab("Smoke");
        prefab2.AddComponent<Spawned>();
        // The spawner sits at (2, 3), so every copy it makes is expected there.
        GameObject spawner = Scenes.Asleep("Spawner", 2, 3);
        spawner.AddComponent<InstantiateGameobject>().With("prefab", prefab).With("prefab2", prefab2);
        GameObject quiet = Scenes.Asleep("Quiet spawner");
        quiet.AddComponent<InstantiateGameobject>().With("prefab", prefab).With("noInstantiateOnEnable", true);

        spawner.SetActive(true);
        quiet.SetActive(true);
        spawner.SetActive(false);
        spawner.SetActive(true);
        spawner.GetComponent<InstantiateGameobject>().InstantiateNow2();

        // Three copies come from two enables of the spawner and one InstantiateNow2. The quiet
        // spawner adds none, and prefab2 adds no extra copy on enable.
        Assert.Equal(Enumerable.Repeat(new Vector3(2, 3), 3), Spawned.Positions);
    }

    [Fact]
    public void VegetationDiesSpawnsItsSoundAndHidesTheParticlesLater()
    {
        GameObject sounds = Engine.NewPrefab("Sounds");
        sounds.AddComponent<Spawned>();
        GameObject deadSprite = Scenes.Asleep("Dead"), particles = Scenes.Asleep("Particles"), live = new GameObject("Live");
        var plant = new GameObject("Plant").AddComponent<VegetationController>();
        plant.transform.position = new Vector3(4, 1);
        plant.deadSprite = deadSprite;
        plant.deadParticles = particles;
        plant.liveSprite = live;
        plant.sounds = sounds;

        plant.destroyVegetation();

        Assert.True(deadSprite.activeSelf && particles.activeSelf);
        Assert.False(live.activeSelf);
        // The sound prefab appears at the plant's position (4, 1).
        Assert.Equal(new[] { new Vector3(4, 1) }, Spawned.Positions);
        // The particles are still on at 1.9 s and off by 2.1 s.
        Engine.Run(1.9f);
        Assert.True(particles.activeSelf);
        Engine.Run(0.2f);
        Assert.False(particles.activeSelf);
    }

    [Fact]
    public void FileAnimatorHighlightsOneSlotAndKeepsEmptySlots()
    {
        var files = Enumerable.Range(1, 5).Select(i => new GameObject("File " + i).AddComponent<Animator>()).ToArray();
        var controller = new GameObject("Files").AddComponent<FileAnimatorController>();
        for (int i = 0; i < 5; i++) controller.With("file" + (i + 1) + "Anim", files[i]);
        // A status of -1 marks slot 2 as empty.
        files[1].SetInteger("status", -1);

        // HFile3 sets slot 3 to 1 and the other slots to 0, but slot 2 keeps its -1.
        controller.HFile3();
        Assert.Equal(new[] { 0, -1, 1, 0, 0 }, files.Select(f => f.GetInteger("status")));

        controller.HFile5();
        Assert.Equal(new[] { 0, -1, 0, 0, 1 }, files.Select(f => f.GetInteger("status")));
    }

    [Fact]
    public void DefaultAnimatorParameterSetsEachNamedParameterOnWake()
    {
        GameObject door = Scenes.Asleep("Door");
        Animator animator = door.AddComponent<Animator>();
        door.AddComponent<DefaultAnimatorParameter>()
            .With("floatName", "Speed").With("floatValue", 2.5f)
            .With("intName", "").With("intValue", 7)
            .With("boolName", "Open").With("boolValue", true)
            .With("triggerName", "Shake");

        door.SetActive(true);

        Assert.Equal(2.5f, animator.GetFloat("Speed"));
        Assert.Equal(0, animator.GetInteger(""));
        Assert.True(animator.GetBool("Open"));
        // The trigger "Shake" is read back through GetBool as set.
        Assert.True(animator.GetBool("Shake"));
    }

    [Fact]
    public void HudAlwaysOnShowsTheHud()
    {
        GameObject hud = Scenes.Asleep("HUD");
        Animator animator = hud.AddComponent<Animator>();
        hud.AddComponent<HudAlwaysOn>();

        hud.SetActive(true);

        Assert.True(animator.GetBool("Show"));
    }

    [Fact]
    public void ThroneTestKeysSetTheStatusOneKeyPerFrame()
    {
        var throne = new GameObject("Throne");
        Animator animator = throne.AddComponent<Animator>();
        throne.AddComponent<scrThroneTest>();
        Engine.Step();

        // Holding O for one frame sets status 1.
        Input.SetKey(KeyCode.O, true);
        Engine.Step();
        Assert.Equal(1, animator.GetInteger("status"));

        Input.SetKey(KeyCode.O, false);
        Input.SetKey(KeyCode.P, true);
        Input.SetKey(KeyCode.I, true);
        Engine.Step();
        Assert.Equal(0, animator.GetInteger("status"));
    }

    [Fact]
    public void UISliderShowsAndHidesAfterItsDelay()
    {
        GameObject panel = Scenes.Asleep("Panel");
        Animator animator = panel.AddComponent<Animator>();
        // Show uses hideDelay 1 s, so the panel is still shown at 0.9 s and hidden by 1.1 s.
        var slider = panel.AddComponent<UISlider>().With("autoHide", true).With("hideDelay", 1f);
        panel.SetActive(true);
        Engine.Step();

        slider.Show();
        Assert.Equal(1, animator.GetInteger("status"));
        Engine.Run(0.9f);
        Assert.Equal(1, animator.GetInteger("status"));
        Engine.Run(0.2f);
        Assert.Equal(0, animator.GetInteger("status"));

        // Show(3f) replaces the delay, so the panel is still up at 2 s. Hide then closes it at
        // once.
        slider.Show(3f);
        Engine.Run(2f);
        Assert.Equal(1, animator.GetInteger("status"));
        slider.Hide();
        Assert.Equal(0, animator.GetInteger("status"));
    }

    [Fact]
    public void StartRotationTurnsByWholeDegrees()
    {
        var rock = new GameObject("Rock").AddComponent<StartRotation>();

        Engine.Step();

        float z = rock.transform.eulerAngles.z;
        // The angle lies in [0, 359] and is a whole number to two decimals.
        Assert.InRange(z, 0f, 359.01f);
        Assert.Equal(Math.Round(z), z, 2);
    }

    [Fact]
    public void RotateDecorationSwaysWithTime()
    {
        var vine = new GameObject("Vine").AddComponent<RotateDecoration2>();

        Engine.Run(0.8f);

        // For example, Time.time near 0.8 gives sin(1.6) ≈ 0.9996, so z ≈ 354.0, which is -6
        // degrees shown as 354 because eulerAngles wraps into [0, 360).
        float expected = 360f - 6f * (float)Math.Sin(Time.time * 2f);
        Assert.Equal(expected, vine.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void RoomsEventsExampleLogsTheTransition()
    {
        var rooms = new GameObject("Rooms").AddComponent<RoomsEventsExample>();
        // Printed returns what the call wrote out, and Trim drops the trailing line break.
        string log = Scene.Printed(() => rooms.StartedRoomTransition(2, 1));

        Assert.Equal("Started Room Transition - Current Room:2 - Previous Room:1", log.Trim());
    }

    [Fact]
    public void FundationSpriteKillerHidesTheActiveSpritesBelowIt()
    {
        var foundation = new GameObject("Foundation");
        SpriteRenderer sprite = Child(foundation, "Sprite").AddComponent<SpriteRenderer>();
        SpriteShapeRenderer shape = Child(foundation, "Shape").AddComponent<SpriteShapeRenderer>();
        GameObject hidden = Child(foundation, "Hidden");
        SpriteRenderer hiddenSprite = hidden.AddComponent<SpriteRenderer>();
        // The inactive child's renderer must stay enabled: only renderers on active children are
        // switched off.
        hidden.SetActive(false);
        foundation.AddComponent<FundationSpriteKiller>();

        Engine.Step();

        Assert.False(sprite.enabled);
        Assert.False(shape.enabled);
        Assert.True(hiddenSprite.enabled);
    }

    [Fact]
    public void SwordPortalStretchesItsBoxAlongTheSword()
    {
        var portal = new GameObject("Portal");
        var box = portal.AddComponent<BoxCollider2D>();
        GameObject sword = Child(portal, "Sword");
        sword.transform.localPosition = new Vector3(3, 0);
        portal.AddComponent<QueenBossSwordPortal>().With("sword", sword.transform).With("boxCollider2D", box);

        Engine.Step();
        // With the sword 3 units right, the box spans the 3 units and is centred halfway, at 1.5.
        // It follows every frame, so moving the sword to 5 gives size 5 and offset 2.5.
        Assert.Equal(new Vector2(3, 1), box.size);
        Assert.Equal(new Vector2(1.5f, 0), box.offset);

        sword.transform.localPosition = new Vector3(5, 0);
        Engine.Step();
        Assert.Equal(new Vector2(5, 1), box.size);
        Assert.Equal(new Vector2(2.5f, 0), box.offset);
    }

    [Fact]
    public void FallingRocksRunThreeCyclesEachOnItsOwnCooldown()
    {
        GameObject rock = Engine.NewPrefab("Rock");
        rock.AddComponent<Spawned>();
        GameObject area = Scenes.Asleep("Rocks area");
        area.AddComponent<FallingRocksController>().With("rockSolid", rock)
            .With("cooldownBigPlatform", 1f).With("cooldownLeftLittlePlatform", 0.5f).With("cooldownRightMediumPlatform", 2f);
        area.SetActive(true);

        // The first frame fires all three platforms at once: 2 big, 1 left and 3 right make the 6.
        Engine.Step();
        Assert.Equal(6, Spawned.Positions.Count);
        Assert.Contains(new Vector3(895, -245.41f), Spawned.Positions);
        Assert.Contains(new Vector3(796.5f, -181.5f), Spawned.Positions);
        Assert.Contains(new Vector3(901.2f, -150.6f), Spawned.Positions);

        // 1.08 s passes the 1 s big cooldown once and the 0.5 s left cooldown twice, but not the 2
        // s right one.
        Engine.Run(1.08f);
        // Big: two waves of 2; left: three single rocks; right: its first wave of 3 only.
        Assert.Equal(10, Spawned.Positions.Count);
        Engine.Run(1f);
        // About 2.1 s in, the right platform has fired again, adding a rock at x 916.2, 15 units
        // right of its first rock.
        Assert.Contains(new Vector3(916.2f, -150.6f), Spawned.Positions);
    }

    [Fact]
    public void FlyShooterProjectileWaitsThenFliesToItsTargetAndExpires()
    {
        GameObject shot = Scenes.Asleep("Shot");
        var projectile = shot.AddComponent<FlyShooterProjectileController>()
            .With("speed", 10f).With("shootDelay", 0.1f).With("destroyTime", 1f);
        shot.SetActive(true);
        Engine.Step();
        projectile.TargetPosition(new Vector3(3, 4));

        // Within its 0.1 s shootDelay the shot has not moved from the origin.
        Engine.Run(0.08f);
        Assert.Equal(Vector3.zero, shot.transform.position);

        Engine.Run(0.42f);
        Vector3 position = shot.transform.position;
        // The x/y ratio of 0.75 matches the target (3, 4). A magnitude near 4 fits 10 units/s over
        // the 0.4 s since the delay, still short of the target 5 away.
        Assert.Equal(0.75f, position.x / position.y, 3);
        Assert.InRange(position.magnitude, 3.7f, 4.3f);

        Engine.Run(0.7f);
        // The shot is gone after 1.2 s with destroyTime 1 s. Unity's == reports a destroyed object
        // as null.
        Assert.True(shot == null);
    }

    /// <summary>
    /// Passing false to SetParent keeps the local values, so the new child sits at its parent's
    /// origin.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
