/*
 * Exercises level scripts in isolation: platforms and hazards, switches and puzzles, doors and
 * passages, scripted events and cutscenes, frame rate and tilt. Each test builds the objects a
 * scene would hold with the small factories at the top. The root usually comes from Scenes.Asleep
 * and is set active only once its components are configured. Time passes only through Engine.Run
 * and Engine.Step. The asserts read back animator parameters, feedback play counts, saved keys,
 * shader properties and the King's condition state through the shared KingVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Conditions = MoreMountains.CorgiEngine.CharacterStates.CharacterConditions;
using Object = UnityEngine.Object;

public class LevelMechanicsTests : EngineTest
{
    /// <summary>
    /// With a parent, SetParent's true keeps the given world position, so the child's local offset
    /// becomes whatever separates it from the parent.
    /// </summary>
    private static GameObject At(string name, float x, float y, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        if (parent != null) gameObject.transform.SetParent(parent.transform, true);
        return gameObject;
    }

    /// <summary>
    /// The box is centred on the object and 1 by 1 unless told otherwise. As a trigger it reports
    /// overlaps without blocking movement.
    /// </summary>
    private static BoxCollider2D Zone(GameObject gameObject, float width = 1f, float height = 1f)
    {
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// A solid box on the Platforms layer. By default it is 1 wide and 4 tall, centred at y 2, so
    /// it spans y 0 to 4.
    /// </summary>
    private static GameObject Wall(float x, float y = 2f, float width = 1f, float height = 4f)
    {
        GameObject wall = At("Wall", x, y);
        wall.layer = LayerMask.NameToLayer("Platforms");
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return wall;
    }

    private static MMFeedbacks Feedbacks(string name) => new GameObject(name).AddComponent<MMFeedbacks>();

    /// <summary>A UnityEvent wired, as the scene's data does, to those calls.</summary>
    private static UnityEvent Actions(params UnityAction[] calls)
    {
        var actions = new UnityEvent();
        foreach (UnityAction call in calls) actions.AddListener(call);
        return actions;
    }

    private static void MoveKing(float x, float y = 1f) => KingVariables._theKing.transform.position = new Vector3(x, y);

    /// <summary>
    /// Read afresh on every use, so it reflects the state left by the latest step.
    /// </summary>
    private static Conditions KingCondition => KingVariables._Character.ConditionState.CurrentState;

    /// <summary>The player presses the button for one frame.</summary>
    private static void Press(int action)
    {
        Player player = ReInput.players.GetPlayer(0);
        player.SetButton(action, true);
        Engine.Step();
        player.SetButton(action, false);
    }

    /// <summary>
    /// Reads the renderer's property block, where scripts set per-object shader values. The two
    /// helpers below therefore see what a script set, not the shared material's values.
    /// </summary>
    private static MaterialPropertyBlock Block(GameObject gameObject)
    {
        var block = new MaterialPropertyBlock();
        gameObject.GetComponent<Renderer>().GetPropertyBlock(block);
        return block;
    }

    private static Vector4 ShaderVector(GameObject gameObject, string property) => Block(gameObject).GetVector(property);

    private static float ShaderFloat(GameObject gameObject, string property) => Block(gameObject).GetFloat(property);

    // ---------------------------------------------------------------- platforms and hazards

    [Fact]
    public void CloudsReappearOneAheadOfTheKingInHisWalkingDirection()
    {
        World.InLevel();
        GameObject row = Scenes.Asleep("Clouds");
        var clouds = new CustomFallingPlatform[5];
        for (int i = 0; i < clouds.Length; i++)
        {
            // Five clouds, each 2 wide, sit edge to edge at x 50, 52, 54, 56 and 58. A cloud
            // counts as shown while its collider is enabled.
            GameObject cloud = At("Cloud " + i, 50 + i * 2, -0.5f, row);
            cloud.layer = LayerMask.NameToLayer("Platforms");
            cloud.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            clouds[i] = cloud.AddComponent<CustomFallingPlatform>();
        }
        row.AddComponent<CloudPlatformsController>().With("appearTimeOffset", 0.3f);
        row.SetActive(true);
        bool[] Shown() => clouds.Select(c => c.GetComponent<BoxCollider2D>().enabled).ToArray();

        // With the King on cloud 0, clouds 0, 1 and 4 are up.
        MoveKing(50);
        Engine.Run(0.1f);
        Assert.Equal(new[] { true, true, false, false, true }, Shown());
        // On cloud 1, cloud 2 ahead is still down 0.1 s later and comes back after another 0.3 s,
        // the appearTimeOffset.
        MoveKing(52);
        Engine.Run(0.1f);
        Assert.False(Shown()[2]);
        Engine.Run(0.3f);
        Assert.True(Shown()[2]);

        // At the far end the row turns round: the clouds come back toward the start.
        MoveKing(58);
        Engine.Run(0.1f);
        // On the last cloud, at x 58, clouds 1 and 2 are down. Walking back to 56 brings cloud 2
        // up within 0.4 s, which covers the 0.3 s offset.
        Assert.Equal(new[] { true, false, false, true, true }, Shown());
        MoveKing(56);
        Engine.Run(0.4f);
        Assert.Equal(new[] { true, false, true, true, true }, Shown());
    }

    [Fact]
    public void GravityTurnsTowardAWallOnAnEnabledSide()
    {
        World.InLevel();
        // The controller goes on the King himself with only its left side enabled. The wall at x
        // -1 is on his left, so within 0.1 s the gravity angle turns to -90 degrees.
        KingVariables._theKing.AddComponent<GravityController>().activateLeft = true;
        Wall(-1f);

        Engine.Run(0.1f);

        Assert.Equal(-90f, KingVariables._characterGravity.GravityAngle);
    }

    [Fact]
    public void APendulumSwingsOnASineAndCuesItsSoundsNearTheEnds()
    {
        MMFeedbacks start = Feedbacks("Start"), loop = Feedbacks("Loop"), end = Feedbacks("End");
        GameObject pendulum = Scenes.Asleep("Pendulum");
        // With a zero delay range the angle follows 30 * sin(2 * time) exactly. maxAngleRange is
        // the amplitude in degrees and maxSpeed the rate inside the sine.
        pendulum.AddComponent<PendulumMovement>().With("delayRandomRange", Vector2.zero).With("maxAngleRange", 30f)
            .With("maxSpeed", 2f).With("startFeedbacks", start).With("loopFeedbacks", loop).With("endFeedbacks", end);
        pendulum.SetActive(true);

        // The sounds follow the swing: loop plays mid-swing at 0.4 s, and end plays at 0.7 s,
        // where sin(1.4) ≈ 0.99 is near the 30-degree extreme. Start plays at 0.9 s, after the
        // peak at π/4 ≈ 0.785 s, as the swing turns back, and loop plays again by 1.1 s.
        Engine.Run(0.4f);
        Assert.True(Quaternion.Euler(0, 0, 30f * Mathf.Sin(2f * Time.time)) == pendulum.transform.localRotation);
        Assert.True(loop.IsPlaying);
        Engine.Run(0.3f);
        Assert.True(end.IsPlaying && !loop.IsPlaying && !start.IsPlaying);
        Engine.Run(0.2f);
        Assert.True(start.IsPlaying);
        Engine.Run(0.2f);
        Assert.True(loop.IsPlaying && !end.IsPlaying && !start.IsPlaying);
    }

    [Fact]
    public void TheEyeOpensWhileTheKingIsOutOfCoverAndKillsHimWhenFullyOpen()
    {
        World.InLevel();
        // An AudioManager has to exist in the scene. Its clip slot 1 is asserted to be filled
        // while the eye runs and emptied once the eye has killed the King.
        new GameObject("Audio").AddComponent<AudioManager>();
        GameObject eye = Scenes.Asleep("Eye", 10, 1);
        Animator animator = eye.AddComponent<Animator>();
        Zone(eye, 4, 4);
        MMFeedbacks impact = Feedbacks("Impact");
        var mechanic = eye.AddComponent<EyeMechanicScript>().With("animator", animator).With("pupil", At("Pupil", 10, 1, eye).transform)
            .With("growClip", new AudioClip { length = 2f }).With("downClip", new AudioClip { length = 2f }).With("audioDeathImpact", impact);
        eye.SetActive(true);

        mechanic.StartEyeMechanic();
        Engine.Run(0.1f);
        Assert.True(animator.GetBool("EyeOn"));
        // The multiplier's sign follows the King. It is positive while he is away from the eye,
        // and negative at twice the size, -18.3/4 against 9.15/4, while he stands at the eye at x
        // 10. It turns positive again when he leaves.
        Assert.Equal(9.15f / 4, animator.GetFloat("EyeMultiplier"));
        MoveKing(10);
        Engine.Run(0.1f);
        Assert.Equal(-18.3f / 4, animator.GetFloat("EyeMultiplier"));
        MoveKing(0);
        Engine.Run(0.1f);
        Assert.Equal(9.15f / 4, animator.GetFloat("EyeMultiplier"));
        Assert.NotNull(AudioManager.Instance.GetClip(1));

        // Playing Eye open at normalized time 1.05, past the end of the clip, leaves the eye fully
        // open on the next step. The King's health falls to 0 and the impact feedbacks play once.
        animator.Play("Eye open", 0, 1.05f);
        Engine.Step();
        Assert.Equal(0, KingVariables._health.CurrentHealth);
        Assert.Equal(1, impact.PlayCount);
        Assert.Null(AudioManager.Instance.GetClip(1));
    }

    [Fact]
    public void TheDragonBeamAimsAtThePlatformsInItsPathAndBreaksThem()
    {
        World.InLevel();
        // Two one-unit platforms at x 5 and x 10 lie between the dragon at x -10 and the final
        // target at x 30. Each carries feedbacks that are expected to play when it breaks.
        GameObject near = Wall(5, 1, 1, 1), far = Wall(10, 1, 1, 1);
        near.AddComponent<MMFeedbacks>();
        far.AddComponent<MMFeedbacks>();
        Transform finalTarget = At("Final target", 30, 1).transform;
        GameObject dragon = Scenes.Asleep("Dragon", -10, 1);
        Animator animator = dragon.AddComponent<Animator>();
        GameObject beam = At("Beam", -10, 1, dragon);
        beam.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null) { name = "Beam" };
        MMFeedbacks impact = Feedbacks("Impact");
        dragon.AddComponent<ScrDragonInterfaseBlast>().With("warningTime", 0.5f).With("finalTarget", finalTarget)
            .With("target", At("Target", 0, 0).transform).With("sprite", beam.transform).With("impactFeedbacks", impact);

        Scene.Printed(() => dragon.SetActive(true));
        // The King stands in the way, but the beam aims at the first platform.
        Assert.Equal(new Vector4(4.5f, 1, 0, 0), ShaderVector(beam, "_TargetPos"));
        // After the 0.5 s warning the blast breaks both platforms and plays the impact once for
        // each. The impact is last placed at 9.5, the far platform's left face, and the beam then
        // aims on at the final target, 30.
        Engine.Run(0.9f);
        Assert.True(animator.GetBool("Active"));
        Assert.False(near.GetComponent<BoxCollider2D>().enabled || far.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, far.GetComponent<MMFeedbacks>().PlayCount);
        Assert.Equal(2, impact.PlayCount);
        Assert.Equal(new Vector3(9.5f, 1), impact.transform.position);
        Assert.Equal(new Vector4(30, 1, 0, 0), ShaderVector(beam, "_TargetPos"));
    }

    [Fact]
    public void AMiningDroneStretchesItsLaserToTheTargetAndPulsesIt()
    {
        GameObject drone = Scenes.Asleep("Drone", 0, 5);
        GameObject laser = At("Laser", 0, 5, drone);
        laser.transform.localScale = new Vector3(2, 1, 1);
        MMFeedbacks pulse = Feedbacks("Pulse");
        // The drone is at (0, 5) and the rock 6 units to its right. The laser child is scaled 2 on
        // x, so its sprite width becomes 6 / 2 = 3, and width 1.5 is applied as the child's y
        // scale.
        var miner = drone.AddComponent<scrMiningDrone>().With("startDroneFeedbacks", pulse);
        miner.target = At("Rock", 6, 5).transform;
        miner.laserRenderer = laser.AddComponent<SpriteRenderer>();
        miner.width = 1.5f;
        miner.animator = drone.AddComponent<Animator>();
        miner.droneOn = new Vector2(1, 1);
        miner.droneOff = new Vector2(2, 2);
        drone.SetActive(true);
        // Steps until the animator's status moves off the given value. The 400-frame cap keeps the
        // loop from hanging.
        void StepWhile(int status)
        {
            for (int i = 0; i < 400 && miner.animator.GetInteger("status") == status; i++) Engine.Step();
        }

        Engine.Run(0.1f);
        Assert.Equal(3f, miner.laserRenderer.size.x, 3);
        Assert.Equal(1.5f, laser.transform.localScale.y, 3);
        // droneOn, given as the range 1 to 1, makes the on phase (status 1) last exactly one
        // second, which is measured to one decimal. The pulse feedbacks play only during that
        // phase.
        StepWhile(0);
        float on = Time.time;
        Assert.True(pulse.IsPlaying);
        StepWhile(1);
        Assert.Equal(1f, Time.time - on, 1);
        Assert.False(pulse.IsPlaying);
    }

    [Fact]
    public void ASpearComesBackAndItsPlatformGoesOnAlongItsPath()
    {
        GameObject spear = At("Spear", 10, 5);
        var platform = spear.AddComponent<MovingPlatform>();
        // The path points are relative to the spear: from (10, 5) down 3 to (10, 2), at 10 units
        // per second.
        platform.PathElements = new List<Vector3> { Vector3.zero, new Vector3(0, -3) };
        platform.MovementSpeed = 10f;
        var trap = spear.AddComponent<SpearComeBack>();
        trap.animSpear = spear.AddComponent<Animator>();
        trap._movingPlatform = platform;
        trap._timeHidding = 1f;
        trap._timeAppearance = 1f;

        // callMethod keeps the spear hidden for _timeHidding = 1 s, so at 0.9 s it has not moved.
        // By 1.4 s it shows (status 1) and has gone down to y 2, a 3-unit move at 10 per second
        // taking 0.3 s. After _timeAppearance = 1 s more, status is back to 0.
        trap.callMethod();
        Engine.Run(0.9f);
        Assert.Equal(new Vector3(10, 5), spear.transform.position);
        Engine.Run(0.5f);
        Assert.Equal(1, trap.animSpear.GetInteger("status"));
        Assert.Equal(2f, spear.transform.position.y, 4);
        Engine.Run(0.7f);
        Assert.Equal(0, trap.animSpear.GetInteger("status"));
    }

    [Fact]
    public void FoliageFitsItsTriggerToItsSpriteAndSwaysWhenTheKingWalksIn()
    {
        World.InLevel();
        GameObject plant = Scenes.Asleep("Plant", 0, 1);
        plant.transform.localScale = new Vector3(2, 2, 1);
        // A 64 by 32 pixel sprite at 32 pixels per unit is 2 by 1 units. The trigger is expected
        // to take that size in local units, not the 4 by 2 it covers under the object's scale.
        plant.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), new Vector2(0.5f, 0.5f), 32);
        Zone(plant);
        plant.AddComponent<AmplifyMaterialParameters>();
        plant.AddComponent<WindOnCollision>().With("windTimeModAddition", 2.5f);
        plant.SetActive(true);

        // With the King inside the trigger, the shader's _TimeA rises above 2.4, close to the 2.5
        // addition, and a second later it is back to 0.
        Engine.Run(0.55f);
        Assert.Equal(new Vector2(2, 1), plant.GetComponent<BoxCollider2D>().size);
        Assert.True(ShaderFloat(plant, "_TimeA") > 2.4f);
        Engine.Run(1f);
        Assert.Equal(0f, ShaderFloat(plant, "_TimeA"));
    }

    // ---------------------------------------------------------------- puzzles and switches

    [Fact]
    public void ThePlanetMachineShowsTheCrystalsUsedAndItsLightTurnsBackOnRespawn()
    {
        World.InLevel();
        // These saved flags decide what the machine shows. The used fire shard lights FireOn, all
        // crystals used sets Activated, and the ice, light and dark flags stay off.
        ESAsync.Save("FireShardUsed", true);
        ESAsync.Save("AllCosmosCrystalsUsed", true);
        GameObject machine = Scenes.Asleep("Planets");
        Animator animator = machine.AddComponent<Animator>();
        machine.AddComponent<PlanetsMechanicScript>();
        GameObject lightObject = At("Planet light", 0, 0, machine);
        lightObject.transform.rotation = Quaternion.Euler(0, 0, 10);
        lightObject.AddComponent<PlanetLightRotationScript>().rotationSpeed = 90f;
        machine.SetActive(true);

        // The light starts at 10 degrees and is at -80 after one second: 10 - 90, so it turns
        // clockwise at rotationSpeed. A Respawn event puts it back at its starting angle at once.
        Engine.Run(1f);
        Assert.True(animator.GetBool("FireOn") && animator.GetBool("Activated"));
        Assert.False(animator.GetBool("IceOn") || animator.GetBool("LightOn") || animator.GetBool("DarkOn"));
        Assert.True(Quaternion.Euler(0, 0, -80) == lightObject.transform.rotation);
        CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Respawn);
        Assert.True(Quaternion.Euler(0, 0, 10) == lightObject.transform.rotation);
    }

    /// <summary>A switch at (1.5, 1), just in front of the King, that his attack hits.</summary>
    private static HitToggle Switch(string name, UnityAction enable, UnityAction disable)
    {
        // Each switch waits toggleWaitTime = 0.5 s between toggles and runs one action when
        // enabled and one when disabled.
        GameObject button = Scenes.Asleep(name, 1.5f, 1);
        Zone(button);
        button.AddComponent<SpriteRenderer>();
        button.AddComponent<Animator>();
        HitToggle toggle = button.AddComponent<HitToggle>().With("toggleWaitTime", 0.5f).With("enableActions", Actions(enable))
            .With("disableActions", Actions(disable)).With("executeWhenSavedActions", new UnityEvent());
        button.SetActive(true);
        return toggle;
    }

    /// <summary>The King swings: his attack's collider comes out in front of him for a moment.</summary>
    private static void Attack()
    {
        // The attack box at x 1.2 overlaps the switch at 1.5, since both are one unit wide. It is
        // parented to the King on the Attack layer. It is destroyed after 0.1 s, and the extra
        // step lets that removal take effect before the next swing.
        GameObject attack = Scenes.Asleep("AttackCollider", 1.2f, 1);
        attack.layer = LayerMask.NameToLayer("Attack");
        Zone(attack);
        attack.transform.SetParent(KingVariables._theKing.transform, true);
        attack.SetActive(true);
        Engine.Run(0.1f);
        Object.Destroy(attack);
        Engine.Step();
    }

    [Fact]
    public void ATimedSwitchFailsWhenItRunsOutAndWinsWhenTheKingReachesTheGoalFirst()
    {
        World.InLevel();
        GameObject goal = Scenes.Asleep("Goal", 15, 1);
        BoxCollider2D goalZone = Zone(goal);
        goalZone.enabled = false;
        var lights = goal.AddComponent<LightSwitch>();
        MMFeedbacks alert = Feedbacks("Alert"), victory = Feedbacks("Victory"), fail = Feedbacks("Fail");
        goal.AddComponent<TimerSwitchAlert>().With("alertFeedbacks", alert).With("victoryFeedbacks", victory).With("failFeedbacks", fail);
        goal.SetActive(true);
        // Hitting the timed switch plays the alert and enables the goal's zone. disableActionsTime
        // = 3 s is how long the King then has to reach the goal.
        Switch("Timed switch", lights.Enable, lights.Disable).With("timer", true).With("disableActionsTime", 3f);

        Attack();
        Assert.True(alert.IsPlaying && goalZone.enabled);
        // When the 3 s run out, fail plays once and the alert stops.
        Engine.Run(3f);
        Assert.Equal(1, fail.PlayCount);
        Assert.False(alert.IsPlaying);
        // After the failure, reaching the goal wins nothing.
        MoveKing(15);
        Engine.Run(0.1f);
        Assert.Equal(0, victory.PlayCount);

        MoveKing(0);
        // The 0.5 s wait covers the switch's toggleWaitTime before the second hit. This time
        // reaching the goal plays victory and shuts the zone, and the timer running out afterwards
        // plays no second fail.
        Engine.Run(0.5f);
        Attack();
        MoveKing(15);
        Engine.Run(0.1f);
        Assert.Equal(1, victory.PlayCount);
        Assert.False(alert.IsPlaying || goalZone.enabled);
        Engine.Run(3f);
        Assert.Equal(1, fail.PlayCount);
    }

    [Fact]
    public void AHitSwitchRunsItsActionsAndKeepsItsStateForTheScene()
    {
        World.InLevel();
        int opened = 0;
        // With save set, the gate's state is stored under its name plus the level name.
        HitToggle gate = Switch("Gate switch", () => opened++, () => { }).With("save", true);
        HitToggle iris = Switch("Iris", () => { }, () => { });
        iris.transform.position = new Vector3(30, 1);

        Attack();
        Assert.Equal(1, opened);
        SpriteRenderer sprite = gate.GetComponent<SpriteRenderer>();
        // A hit flips the sprite vertically and tints it green.
        Assert.True(sprite.flipY && sprite.color == Color.green);
        Assert.True(ESAsync.Load("Gate switch" + Scenes.Level, false));
        gate.polarizeToggle();
        Assert.Equal(1, gate.GetComponent<Animator>().GetInteger("status"));
        // The iris was moved out of the attack's reach, yet it too is asserted to be at status 1
        // after the gate is polarized.
        Assert.Equal(1, iris.GetComponent<Animator>().GetInteger("status"));

        // The level is reloaded and the switch rebuilt under the same name. The saved state alone
        // makes it run its enable action again, so opened reaches 2, play its load feedbacks once
        // and show flipped, with no hit.
        SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
        HitToggle reloaded = Switch("Gate switch", () => opened++, () => { });
        reloaded.enableLoadFeedbacks = Feedbacks("Switch loaded");
        Engine.Run(0.2f);
        Assert.Equal(2, opened);
        Assert.Equal(1, reloaded.enableLoadFeedbacks.PlayCount);
        Assert.True(reloaded.GetComponent<SpriteRenderer>().flipY);
    }

    [Fact]
    public void TheMirrorRevealsNewStainedGlassAndRewardsTheThresholdsCrossed()
    {
        World.InLevel();
        // Piece 1 is saved as revealed, so it is shown with PieceOn as soon as the mirror wakes.
        // Every piece starts inactive.
        ESAsync.Save("StainedGlass1", true);
        ESAsync.Save("StainedGlass2", false);
        ESAsync.Save("StainedGlass3", false);
        GameObject mirror = Scenes.Asleep("Mirror");
        Animator[] pieces = Enumerable.Range(1, 4).Select(i => At("Piece " + i, 0, 0, mirror).AddComponent<Animator>()).ToArray();
        foreach (Animator piece in pieces) piece.gameObject.SetActive(false);
        // Reward is a private nested type, so its array and entries are built by reflection. Each
        // entry pairs a piece count with the feedbacks for reaching it.
        Type rewardType = typeof(MirrorOfSoulStainedGlass).GetNestedType("Reward", BindingFlags.NonPublic);
        Array rewards = Array.CreateInstance(rewardType, 2);
        MMFeedbacks third = Feedbacks("Third piece reward"), fourth = Feedbacks("Fourth piece reward");
        rewards.SetValue(Activator.CreateInstance(rewardType, true).With("piecesAmount", 3).With("rewardFeedbacks", third), 0);
        rewards.SetValue(Activator.CreateInstance(rewardType, true).With("piecesAmount", 4).With("rewardFeedbacks", fourth), 1);
        GameObject keeper = new GameObject("Keeper");
        var keeperFlowchart = keeper.AddComponent<Flowchart>();
        BooleanVariable rewardStatus = keeper.AddComponent<BooleanVariable>();
        rewardStatus.Key = "RewardStatus";
        IntegerVariable newPieces = keeper.AddComponent<IntegerVariable>();
        newPieces.Key = "NewPieces";
        var glass = mirror.AddComponent<MirrorOfSoulStainedGlass>().With("pieces", pieces).With("rewards", rewards).With("keeperFlowchart", keeperFlowchart);
        mirror.SetActive(true);
        Assert.True(pieces[0].gameObject.activeSelf && pieces[0].GetBool("PieceOn"));

        // The keeper's flowchart asks, then gives what it was told.
        glass.CheckForNewPieces();
        // Pieces 2 and 3 appear, and StainedGlass3 is saved. NewPieces = 2 and RewardStatus are
        // written into the keeper's Fungus variables by their keys, and piece 4 stays hidden.
        Assert.True(pieces[1].GetBool("Appear") && pieces[2].GetBool("Appear"));
        Assert.False(pieces[3].gameObject.activeSelf);
        Assert.Equal(2, newPieces.Value);
        Assert.True(rewardStatus.Value);
        Assert.True(ESAsync.Load("StainedGlass3", false));
        glass.GiveRewards(newPieces.Value);
        // With three pieces now shown, the three-piece reward plays but the four-piece one does
        // not, and 3 is saved as the counter.
        Assert.Equal((1, 0), (third.PlayCount, fourth.PlayCount));
        Assert.Equal(3, ESAsync.Load("StainedGlassCounter", 0));
    }

    [Fact]
    public void TheOracleTakesTheNewKeysAndOpensThePortalToTheStoryScene()
    {
        World.InLevel();
        // Three keys are found and the first has already been used, so on waking only Key1 shows.
        foreach (string key in new[] { "FirstOracleKey", "SecondOracleKey", "ThirdOracleKey", "FirstOracleKeyUsed" }) ESAsync.Save(key, true);
        GameObject oracle = Scenes.Asleep("Oracle");
        Zone(oracle);
        Animator eye = oracle.AddComponent<Animator>();
        BoxCollider2D portal = At("Portal", 5, 1).AddComponent<BoxCollider2D>();
        portal.enabled = false;
        var script = oracle.AddComponent<OracleKeyScript>().With("oracleEyeAnimator", eye).With("portalCollider", portal)
            .With("_goToLevelEntryPoint", oracle.AddComponent<GoToLevelEntryPoint>());
        oracle.SetActive(true);
        Engine.Step();
        Assert.True(eye.GetBool("Key1") && !eye.GetBool("Key2"));

        script.CheckOracleKeys();
        // Keys 2 and 3 appear within 2.1 s. Some 5.3 s later the third key is saved as used, the
        // portal opens and the King walks into the background. 0.2 s after that, StoryAnimations04
        // is active at entry point 0.
        Engine.Run(2.1f);
        Assert.True(eye.GetBool("Key2Appear") && eye.GetBool("Key3Appear"));
        Engine.Run(5.3f);
        Assert.True(ESAsync.KeyExists("ThirdOracleKeyUsed") && eye.GetBool("PortalOpen"));
        Assert.True(KingVariables._kingAnimator.GetBool("WalkBackground"));
        Engine.Run(0.2f);
        Assert.Equal("StoryAnimations04", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GameManager.Instance.GetPointsOfEntry("StoryAnimations04").PointOfEntryIndex);
    }

    [Fact]
    public void AHiddenLetterShowsOnlyNearACrystalArrowOnceTheOracleWasAsked()
    {
        World.InLevel();
        // The letter reacts to the arrow only once AskedOracle is saved.
        ESAsync.Save("AskedOracle", true);
        GameObject letter = Scenes.Asleep("Letter A", 20, 5);
        BoxCollider2D box = letter.AddComponent<BoxCollider2D>();
        MMFeedbacks map = Feedbacks("Map");
        letter.AddComponent<LetraTrueVisionScript>().With("mapFeedbacks", map);
        letter.SetActive(true);
        GameObject arrow = At("Crystal arrow", 0, 5);
        arrow.AddComponent<NewCrystalArrowController>();
        void ArrowAt(float x)
        {
            arrow.transform.position = new Vector3(x, 5);
            Engine.Step();
        }

        // The letter is at x 20. The arrow 20 units away leaves it hidden, 10 units away shows it
        // and saves the letter's name, and 20 units on the far side hides it again. Reaching the
        // letter shows it once more, yet the map feedbacks play only on the first reveal.
        ArrowAt(0);
        Assert.False(box.enabled);
        ArrowAt(10);
        Assert.True(box.enabled && ESAsync.Load("Letter A", false));
        ArrowAt(40);
        Assert.False(box.enabled);
        ArrowAt(20);
        Assert.True(box.enabled);
        Assert.Equal(1, map.PlayCount);
    }

    [Fact]
    public void WhenTheGuardDiesItsChestOpensAndTheDoorLiftsOnceNoEnemyIsLeft()
    {
        // Both objects are tagged Enemy, which is the tag the door counts. The chest is tied to
        // the guard alone.
        GameObject guard = new GameObject("Guard") { tag = "Enemy" };
        Health health = guard.AddComponent<Health>();
        GameObject bat = new GameObject("Bat") { tag = "Enemy" };
        GameObject chest = new GameObject("Chest");
        CircleCollider2D opening = chest.AddComponent<CircleCollider2D>();
        opening.enabled = false;
        SpriteRenderer lid = At("Lid", 0, 0, chest).AddComponent<SpriteRenderer>();
        lid.gameObject.AddComponent<OpenBoxWhenEvent>().enemy = guard;
        GameObject door = At("Door", 5, 0);
        var platform = door.AddComponent<MovingPlatform>();
        platform.PathElements = new List<Vector3> { Vector3.zero, new Vector3(0, 3) };
        platform.MovementSpeed = 10f;
        door.AddComponent<OpenDoorWhenEnemyDies>().enemiesTag = "Enemy";

        Engine.Run(0.1f);
        Assert.True(lid.enabled);
        // Killing the guard hides the lid and turns on the chest's circle collider. The door stays
        // put while the bat, still tagged Enemy, exists.
        health.Kill();
        Engine.Run(0.5f);
        Assert.False(lid.enabled);
        Assert.True(opening.enabled);
        Assert.Equal(new Vector3(5, 0), door.transform.position);
        // With no Enemy left, the door rises 3 units to (5, 3) at speed 10 within 0.5 s.
        Object.Destroy(bat);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(5, 3), door.transform.position);
    }

    // ---------------------------------------------------------------- doors and passages

    /// <summary>A door to another level at (x, 1), asleep until its scene wakes, with its key prompt:
    /// a zone where the King's interact button opens the door.</summary>
    private static TKDoorScript Door(float x)
    {
        // The prompt zone starts disabled, and only the saved key check turns it on. Its
        // ButtonActivated is linked to the open-door coroutine, as in a scene.
        GameObject door = Scenes.Asleep("Tower door", x, 1);
        door.AddComponent<Animator>();
        door.AddComponent<FreezeKingScript>();
        door.AddComponent<GoToLevelEntryPoint>();
        GameObject prompt = At("Key prompt", x, 1, door);
        Zone(prompt, 2, 2).enabled = false;
        prompt.AddComponent<PreloadSceneZone>();
        var button = prompt.AddComponent<ButtonActivated>();
        TKDoorScript script = door.AddComponent<TKDoorScript>().With("keyActionGameObject", prompt).With("distanceReferenceGameObject", door)
            .With("openDoorAnimationTime", 0.5f).With("kingWalkBackgroundTime", 1f).With("goToLevelName", "Tower")
            .With("entryPointNumber", 2).With("keyES3Name", "Tower doorKey");
        button.OnActivation.AddListener(script.StartOpenDoorCoroutine);
        door.SetActive(true);
        return script;
    }

    [Fact]
    public void ADoorWithItsKeySavedOpensToItsEntryAndShutsBehindTheKing()
    {
        World.InLevel();
        TKDoorScript door = Door(0);
        BoxCollider2D prompt = door.GetComponentsInChildren<BoxCollider2D>(true).Single();
        Animator doorAnimator = door.GetComponent<Animator>();
        // Before the key is saved, CheckES3 leaves the prompt off. SaveES3AndCheck stores the key,
        // enables the prompt and sets the door's status to -3.
        door.CheckES3();
        Assert.False(prompt.enabled);
        door.SaveES3AndCheck("Tower door");
        Assert.True(prompt.enabled);
        Assert.Equal(-3, doorAnimator.GetInteger("status"));

        // One interact press sets status 1, hides the prompt and freezes the King under controlled
        // movement. He walks into the background once the 0.5 s opening has played, and by 0.9 s
        // the Tower scene is active at entry point 2.
        Press(ButtonActivated.InteractAction);
        Assert.Equal(1, doorAnimator.GetInteger("status"));
        Assert.False(prompt.gameObject.activeSelf);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Engine.Run(0.6f);
        Assert.True(KingVariables._kingAnimator.GetBool("WalkBackground"));
        Engine.Run(0.3f);
        Assert.Equal("Tower", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameManager.Instance.GetPointsOfEntry("Tower").PointOfEntryIndex);

        // The door he comes out of, in the level he enters, shuts behind him.
        TKDoorScript exit = Door(2);
        // Closing keeps him frozen and idle for a while. By 3.5 s the door is back at status 0,
        // control returns and the exit's prompt zone is enabled again.
        exit.StartCloseDoorCoroutine();
        Engine.Run(1f);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Assert.True(KingVariables._kingAnimator.GetBool("Idle"));
        Engine.Run(2.5f);
        Assert.Equal(0, exit.GetComponent<Animator>().GetInteger("status"));
        Assert.Equal(Conditions.Normal, KingCondition);
        Assert.True(exit.GetComponentsInChildren<BoxCollider2D>().Single().enabled);
    }

    [Fact]
    public void AnElevatorNeedsAllItsKeysAndTheZoneSaysWhatIsMissing()
    {
        World.InLevel();
        // The key check counts items in the King's main inventory, so he needs a
        // CharacterInventory pointing at one.
        Inventory inventory = new GameObject("Main inventory").AddComponent<Inventory>();
        KingVariables._theKing.AddComponent<CharacterInventory>().MainInventory = inventory;
        GameObject chat = Scenes.Asleep("Elevator chat");
        GameObject zone = Scenes.Asleep("Elevator button", 0, 1);
        Zone(zone, 2, 2);
        Animator elevator = At("Elevator", 10, 0).AddComponent<Animator>();
        var button = zone.AddComponent<KeyRequiredScript>().With("RequiredKeys", 3).With("KeyID", "ElevatorKey")
            .With("_animElevator", elevator).With("flowchart", chat);
        button.DeniedFeedback = Feedbacks("Denied");
        button.ActivationFeedback = Feedbacks("Activated");
        zone.SetActive(true);
        var key = new InventoryItem { ItemID = "ElevatorKey" };

        // With no key, the denied feedbacks play, the chat opens and the King is frozen. The test
        // then closes the chat and frees him by hand.
        Press(ButtonActivated.InteractAction);
        Assert.Equal(1, button.DeniedFeedback.PlayCount);
        Assert.True(chat.activeSelf);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        chat.SetActive(false);
        KingVariables._Character.ConditionState.ChangeState(Conditions.Normal);

        // One of the three keys still fails, but this time the chat does not open.
        inventory.AddItem(key, 1);
        Press(ButtonActivated.InteractAction);
        Assert.Equal(2, button.DeniedFeedback.PlayCount);
        Assert.False(chat.activeSelf);

        // All three keys activate the elevator, shut the button's zone and play the activation
        // feedbacks. The King stays frozen for the ride, and by 10 s he is back to normal.
        inventory.AddItem(key, 2);
        Scene.Printed(() => Press(ButtonActivated.InteractAction));
        Assert.True(elevator.GetBool("Active"));
        Assert.False(zone.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, button.ActivationFeedback.PlayCount);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Engine.Run(10f);
        Assert.Equal(Conditions.Normal, KingCondition);
    }

    [Fact]
    public void CrossingTheFirstDoorRingsTheBellRaisesTheEnemiesAndOpensTheDoor()
    {
        World.InLevel();
        // The skeleton is the prefab the cutscene raises. Spawned.Positions is read afterwards to
        // see where copies were placed.
        GameObject skeleton = Engine.NewPrefab("Skeleton");
        skeleton.AddComponent<Spawned>();
        GameObject trigger = Scenes.Asleep("Door trigger", 0, 1);
        Zone(trigger);
        var cutscene = trigger.AddComponent<PlayerCrossDoorM1>();
        cutscene.signalAnim = At("Door", 5, 1).AddComponent<Animator>();
        cutscene.bellAnim = At("Bell", 3, 4).AddComponent<Animator>();
        // The collider-enter event is linked to the four cutscene calls in the scene's order:
        // freeze, bell, enemies, door.
        cutscene.With("enemies", new[] { skeleton }).With("spawnPoints", new[] { At("Grave", 8, 0).transform })
            .With("OnColliderEnter", Actions(cutscene.FreezePlayer, cutscene.PlyAnimBell, cutscene.PlayAnimEnemigos, cutscene.PlayAnimDoor));
        trigger.SetActive(true);

        // From the King's entry the sequence runs on its own timing. By 2.1 s he is frozen and the
        // bell rings. By 7.1 s one skeleton has risen at the grave (8, 0) and the bell has
        // stopped, and by 14.6 s the door is at status 1.
        Engine.Run(2.1f);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Assert.Equal(1, cutscene.bellAnim.GetInteger("status"));
        Engine.Run(5f);
        Assert.Equal(new Vector3(8, 0), Spawned.Positions.Single());
        Assert.Equal(0, cutscene.bellAnim.GetInteger("status"));
        Engine.Run(7.5f);
        Assert.Equal(1, cutscene.signalAnim.GetInteger("status"));

        // Opening the door sets it to status 3, unfreezing returns control, and deactivating the
        // trigger removes its box collider.
        cutscene.OpenedDoor();
        cutscene.UnFreezePlayer();
        Scene.Printed(cutscene.DesactiveTrigger);
        Engine.Step();
        Assert.Equal(3, cutscene.signalAnim.GetInteger("status"));
        Assert.Equal(Conditions.Normal, KingCondition);
        Assert.Null(trigger.GetComponent<BoxCollider2D>());
    }

    [Fact]
    public void WalkingThroughADoorTakesTheKingToTheForegroundAndGivesHimBackControl()
    {
        World.InLevel();
        GameObject door = Scenes.Asleep("Back door", 0, 1);
        Zone(door);
        Animator doorAnimator = door.AddComponent<Animator>();
        // Within 0.1 s the King is moved to the Front point at x 12, frozen, with the door at
        // status 1. A second later he walks toward the foreground, and a second after that the
        // door closes, the walk ends and control returns.
        door.AddComponent<PlayerWalkingForward>().With("_doorAnimator", doorAnimator).movePosition = At("Front", 12, 1);
        door.SetActive(true);

        Engine.Run(0.1f);
        Assert.Equal(12f, KingVariables._theKing.transform.position.x);
        Assert.Equal(1, doorAnimator.GetInteger("status"));
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Engine.Run(1f);
        Assert.True(KingVariables._kingAnimator.GetBool("WalkForeGround"));
        Engine.Run(1f);
        Assert.Equal(0, doorAnimator.GetInteger("status"));
        Assert.False(KingVariables._kingAnimator.GetBool("WalkForeGround"));
        Assert.Equal(Conditions.Normal, KingCondition);
    }

    [Fact]
    public void AFadeZoneCarriesTheFrozenKingToItsPointAndReleasesHimAfterTheFade()
    {
        World.InLevel();
        GameObject zone = Scenes.Asleep("Fade zone", 0, 1);
        Zone(zone);
        // The Arrival child, at x 15, is where the King ends up; no field is set to name it.
        At("Arrival", 15, 1, zone);
        zone.AddComponent<FadeCameraScript>();
        zone.SetActive(true);

        // Entering freezes him, makes him invulnerable and switches off horizontal movement and
        // gravity. By 1.1 s he is at x 15 with gravity back, and by 5.6 s he is normal, vulnerable
        // and able to move.
        Engine.Run(0.5f);
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Assert.True(KingVariables._health.Invulnerable);
        Assert.False(KingVariables._characterHorizontalMovement.AbilityPermitted || KingVariables._corgiController.GravityIsActive);
        Engine.Run(0.6f);
        Assert.Equal(15f, KingVariables._theKing.transform.position.x);
        Assert.True(KingVariables._corgiController.GravityIsActive);
        Engine.Run(4.5f);
        Assert.Equal(Conditions.Normal, KingCondition);
        Assert.False(KingVariables._health.Invulnerable);
        Assert.True(KingVariables._characterHorizontalMovement.AbilityPermitted);
    }

    // ---------------------------------------------------------------- events and cutscenes

    [Fact]
    public void FeedbacksPlayOnStartAfterTheirDelayOrAsTheSaveSays()
    {
        World.InLevel();
        ESAsync.Save("BridgeBuilt", true);
        MMFeedbacks later = Feedbacks("Later"), fresh = Feedbacks("Fresh"), built = Feedbacks("Built"), gateOpens = Feedbacks("Gate opens");
        var delayed = new GameObject("Delayed").AddComponent<EventAfterDelay>();
        delayed.eventTime = 1f;
        delayed.eventFeedbacks = later;
        GameObject bridge = Scenes.Asleep("Bridge");
        // BridgeBuilt is saved true, so the bridge plays its else feedbacks instead of the fresh
        // ones.
        bridge.AddComponent<EventOnStart>().With("feedbacks", fresh).With("elseFeedbacks", built).With("nameSaveFile", "BridgeBuilt");
        GameObject gate = Scenes.Asleep("Gate");
        // GateOpened is not saved, so the gate plays its feedbacks, and with playOnEnable it plays
        // them again each time it is re-enabled.
        gate.AddComponent<EventOnStart>().With("feedbacks", gateOpens).With("nameSaveFile", "GateOpened").With("playOnEnable", true);
        bridge.SetActive(true);
        gate.SetActive(true);

        // The delayed event, set to 1 s, has not played at 0.9 s and has played by 1.1 s.
        Engine.Run(0.9f);
        Assert.Equal((0, 0, 1, 1), (later.PlayCount, fresh.PlayCount, built.PlayCount, gateOpens.PlayCount));
        gate.SetActive(false);
        gate.SetActive(true);
        Engine.Run(0.2f);
        Assert.Equal((1, 2), (later.PlayCount, gateOpens.PlayCount));
    }

    [Fact]
    public void ATrapRayFiresOnceWhenTheKingCrossesItAndAgainAfterAHazardKillsHimAndHeRespawnsAtTheCheckpoint()
    {
        World.InLevel();
        MMFeedbacks trap = Feedbacks("Trap");
        GameObject ray = Scenes.Asleep("Trap ray", 3, 0.5f);
        // The ray points straight up from (3, 0.5) for 3 units and hits only the Player layer, so
        // it fires when the King stands at x 3.
        ray.AddComponent<EventOnRaycast>().With("rayAngle", 90f).With("distance", 3f).With("hitLayers", (LayerMask)LayerMask.GetMask("Player"))
            .With("feedbacks", trap);
        ray.SetActive(true);

        Engine.Run(0.2f);
        Assert.Equal(0, trap.PlayCount);
        MoveKing(3);
        Engine.Run(0.2f);
        Assert.Equal(1, trap.PlayCount);

        GameObject spikes = Scenes.Asleep("Spikes", 8, 1);
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        spikes.AddComponent<KillPlayerOnTouch>();
        spikes.SetActive(true);
        // The spikes at x 8 kill him. 1.5 s later he is back at the origin, normal, with his
        // initial health, and crossing the ray again fires it a second time.
        MoveKing(8);
        Engine.Run(1f);
        Assert.Equal(Conditions.Dead, KingCondition);
        Engine.Run(1.5f);
        Health health = KingVariables._health;
        Assert.Equal((Conditions.Normal, Vector3.zero, health.InitialHealth), (KingCondition, KingVariables._theKing.transform.position, health.CurrentHealth));
        MoveKing(3);
        Engine.Run(0.2f);
        Assert.Equal(2, trap.PlayCount);
    }

    [Fact]
    public void RewiredActionsPlayFeedbacksOnAPressOnlyOnceOrAfterAHold()
    {
        MMFeedbacks key = Feedbacks("Key"), tap = Feedbacks("Tap"), held = Feedbacks("Held");
        // Press(7) plays the key-press feedbacks. Action 20 with onlyOnce plays on the first press
        // and ignores the second.
        new GameObject("Key press").AddComponent<FBOnKeyPress>().FBFeedbacks = key;
        new GameObject("Tap").AddComponent<EventOnRewiredAction>().With("rewiredAction", 20).With("onlyOnce", true).With("feedbacks", tap);
        GameObject hold = Scenes.Asleep("Hold");
        Animator prompt = hold.AddComponent<Animator>();
        hold.AddComponent<EventOnRewiredAction>().With("rewiredAction", 21).With("holdButton", true).With("holdButtonTime", 1f)
            .With("onlyOnce", true).With("chragePrompt", prompt).With("feedbacks", held);
        hold.SetActive(true);
        Engine.Step();

        Press(7);
        Press(20);
        Press(20);
        Assert.Equal((1, 1), (key.PlayCount, tap.PlayCount));
        Player player = ReInput.players.GetPlayer(0);
        // Holding action 21 sets Charging on the prompt. The held feedbacks wait for
        // holdButtonTime: none by 0.5 s and one by 1.1 s. Releasing clears Charging.
        player.SetButton(21, true);
        Engine.Run(0.5f);
        Assert.True(prompt.GetBool("Charging"));
        Assert.Equal(0, held.PlayCount);
        Engine.Run(0.6f);
        Assert.Equal(1, held.PlayCount);
        player.SetButton(21, false);
        Engine.Step();
        Assert.False(prompt.GetBool("Charging"));
    }

    [Fact]
    public void TheIntroCutsceneDrivesTheCameraTheKingTheMusicAndTime()
    {
        World.InLevel();
        Camera camera = Camera.main;
        camera.orthographicSize = 15f;
        camera.gameObject.AddComponent<ProCamera2D>();
        ProCamera2DShake shake = ProCamera2DShake.Instance;
        SoundManager sound = PersistentSingleton<SoundManager>.Instance;
        // Music is started first, so that its removal by the cutscene can be seen in the final
        // assert.
        sound.StartCoroutine(sound.PlayBackgroundMusic(new AudioClip(), 0f));
        GameObject boss = Engine.NewPrefab("Boss");
        boss.AddComponent<Spawned>();
        GameObject cutscene = Scenes.Asleep("Intro");
        Animator cutsceneAnimator = cutscene.AddComponent<Animator>();
        AudioSource wind = cutscene.AddComponent<AudioSource>();
        wind.volume = 0f;
        var intro = cutscene.AddComponent<IntroUtils>();
        intro._timeScale = 0.5f;
        intro._timeScaleRecover = 1f;
        intro._kingAnimator = KingVariables._kingAnimator;
        intro.boss = boss;
        intro.instantiateBossPosition = At("Boss point", 8, 1);
        intro.sfxWind = new[] { wind };
        intro._txtButton = Scenes.Asleep("Press to finish");
        intro.ObjectToDeactivate = At("Rubble", 4, 0);
        var toggle = cutscene.AddComponent<PlayAnimationToggle>();
        // introFreeze is asserted set on the GameManager after one step.
        cutscene.AddComponent<IntroFreezeTrue>();
        cutscene.SetActive(true);
        Engine.Step();
        Assert.True(GameManager.Instance.introFreeze);

        // The timeline's events, in the cutscene's order.
        toggle.PlayAnimation();
        toggle.FreezePlayer();
        intro.ConstantShake();
        intro.StartWind();
        intro.ZoomIn();
        Assert.Equal(1, cutsceneAnimator.GetInteger("status"));
        Assert.Equal(Conditions.ControlledMovement, KingCondition);
        Assert.Equal("EarthquakeSoft", shake.ConstantShakePreset);
        // Within 8.1 s, ZoomIn takes the orthographic size from 15 down to 5, and StartWind raises
        // the wind volume from 0 to 1.
        Engine.Run(8.1f);
        Assert.Equal(5f, camera.orthographicSize, 3);
        Assert.Equal(1f, wind.volume);
        // SlowMotion sets the time scale to _timeScale = 0.5. SlowMotionRecover brings it back to
        // _timeScaleRecover = 1 by the next step.
        intro.SlowMotion();
        Assert.Equal(0.5f, Time.timeScale);
        intro.SlowMotionRecover();
        intro.GreatShake();
        // GreatShake's strength is 20 by 20. The two stop calls clear both that strength and the
        // constant preset.
        Assert.Equal(new Vector2(20, 20), shake.ShakeStrength);
        intro.StopShaking();
        intro.StopConstantShaking();
        Assert.True(shake.ShakeStrength == Vector2.zero && shake.ConstantShakePreset == null);
        intro.KingFirstSlash();
        intro.InstatiateBoss();
        intro.KingFinishHim();
        intro.DeactivateObject();
        toggle.UnFreezePlayer();
        // After the last events the boss is placed at (8, 1), the music is stopped, the prompt
        // text shows, the King is pointing, the rubble is off and control is back.
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, KingVariables._kingAnimator.GetInteger("status"));
        Assert.Equal(new Vector3(8, 1), Spawned.Positions.Single());
        Assert.Null(sound.BackgroundMusic);
        Assert.True(intro._txtButton.activeSelf && KingVariables._kingAnimator.GetBool("Pointing"));
        Assert.False(intro.ObjectToDeactivate.activeSelf);
        Assert.Equal(Conditions.Normal, KingCondition);
    }

    [Fact]
    public void TheForgeAndTheTempleStartTheirMusicAsTheirLevelsStart()
    {
        World.InLevel();
        SoundManager sound = PersistentSingleton<SoundManager>.Instance;
        sound.Forge = new AudioClip { name = "Forge" };
        sound.TempleOfTheKings = new AudioClip { name = "Temple" };

        // Each controller starts its level's music within 0.1 s, and the temple's music is set to
        // loop.
        new GameObject("Forge").AddComponent<ForgeController>();
        Engine.Run(0.1f);
        Assert.Same(sound.Forge, sound.BackgroundMusic);
        new GameObject("Temple outside").AddComponent<TempleOutsideController>();
        Engine.Run(0.1f);
        Assert.Same(sound.TempleOfTheKings, sound.BackgroundMusic);
        Assert.True(sound.BackgroundMusicLoops);
    }

    // ---------------------------------------------------------------- frame rate and tilt

    [Fact]
    public void TheFrameRateDropsWhileTheKingIsInTheAir()
    {
        World.InLevel();
        // On the ground the limiter holds 60. With the King lifted to y 10 it drops to 10, and
        // within 2 s it is back at 60.
        new GameObject("FPS limiter").AddComponent<FPSLimiter>();

        Engine.Run(0.1f);
        Assert.Equal(60, Application.targetFrameRate);
        MoveKing(0, 10);
        Engine.Run(0.1f);
        Assert.Equal(10, Application.targetFrameRate);
        Engine.Run(2f);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void AMountTiltsWithTheKingsSpeedAndLevelsWhenHeStops()
    {
        World.InLevel();
        GameObject mount = Scenes.Asleep("Mount");
        // Full speed to the right tilts the mount to the full 20 degrees within a second under
        // smooth 0.1, and once he stops it levels back to zero.
        mount.AddComponent<scrTilt>().With("charCTRL", KingVariables._theKing).With("tilt", 20f).With("smooth", 0.1f);
        mount.SetActive(true);

        KingVariables._characterHorizontalMovement.SetHorizontalMove(1f);
        Engine.Run(1f);
        Assert.True(Quaternion.Euler(0, 0, 20) == mount.transform.rotation);
        KingVariables._characterHorizontalMovement.SetHorizontalMove(0f);
        Engine.Run(1f);
        Assert.True(Quaternion.identity == mount.transform.rotation);
    }
}
