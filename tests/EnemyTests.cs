/*
 * Exercises enemy behaviour in a level: AI actions and decisions run through an AIBrain, the worm,
 * troll, spider, jumper and acid slime controllers, hazards that hurt or kill the King, a
 * damage-direction filter and off-screen freezing. Builder methods assemble an inactive enemy with
 * a Corgi character, then attach a detector, states, walls and child parts; the test activates it
 * only after all of that is wired. Each test then advances the engine by set times and checks
 * positions, animator parameters, health and component states against values that follow from the
 * configured speeds, delays and distances. MoveKing shifts the King, the detectors' target, into
 * or out of range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : EngineTest
{
    /// <summary>An enemy of the level at (x, 0.5) on the platform, asleep: a Corgi character with a
    /// trigger box on the Enemies layer, a walk of speed 3 and a brain.</summary>
    private static GameObject Enemy(string name, float x, bool facingRight = true)
    {
        // The enemy stands at y 0.5; tests that need another height move it after this call.
        GameObject enemy = Scenes.Asleep(name, x, 0.5f);
        enemy.layer = LayerMask.NameToLayer("Enemies");
        enemy.AddComponent<BoxCollider2D>().isTrigger = true;
        enemy.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        enemy.AddComponent<Animator>();
        // Every call in these tests keeps the default, facing right.
        enemy.AddComponent<Character>().InitialFacingDirection = facingRight ? Character.FacingDirections.Right : Character.FacingDirections.Left;
        enemy.AddComponent<Health>();
        enemy.AddComponent<CorgiController>();
        // Speed 3 is the baseline the tests compare against, for example the revived slime's
        // restored speed.
        enemy.AddComponent<CharacterHorizontalMovement>().MovementSpeed = 3f;
        enemy.AddComponent<AIBrain>();
        return enemy;
    }

    /// <summary>A detector of the King along a ray of that length, hidden by platforms.</summary>
    private static DetectorLineTelvitorBatEnemy Detector(GameObject enemy, float distance = 10f,
        DetectorLineTelvitorBatEnemy.DetectionDirections direction = DetectorLineTelvitorBatEnemy.DetectionDirections.Front)
    {
        var detector = enemy.AddComponent<DetectorLineTelvitorBatEnemy>();
        // Player is the target layer and Platforms the obstacle layer, which is why a Wall between
        // enemy and King hides him.
        detector.TargetLayer = LayerMask.GetMask("Player");
        detector.ObstaclesLayer = LayerMask.GetMask("Platforms");
        detector.DetectionDistance = distance;
        detector.DetectionDirection = direction;
        return detector;
    }

    /// <summary>A state whose transition asks the decision, if any.</summary>
    private static AIState State(string name, AIDecision decision, string onTrue = "", string onFalse = "", params AIAction[] actions) =>
        new AIState
        {
            StateName = name,
            Actions = new List<AIAction>(actions),
            Transitions = decision == null ? new List<AITransition>() : new List<AITransition> { new AITransition { Decision = decision, TrueState = onTrue, FalseState = onFalse } }
        };

    private static AIBrain Brain(GameObject enemy, params AIState[] states)
    {
        // States are appended to the brain Enemy added, and the first one passed is the one the
        // tests expect the brain to start in.
        AIBrain brain = enemy.GetComponent<AIBrain>();
        brain.States.AddRange(states);
        return brain;
    }

    private static GameObject Wall(float x, float y = 2f, float width = 1f, float height = 4f)
    {
        // On Platforms, the detector's obstacle layer; the default 1 by 4 wall centred at y 2
        // spans y 0 to 4 and x plus or minus 0.5.
        var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Platforms") };
        wall.transform.position = new Vector3(x, y);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return wall;
    }

    private static T Part<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        // Keeping local coordinates puts the child at the parent's origin.
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Only x changes; y stays at 1.
    /// </summary>
    private static void MoveKing(float x) => KingVariables._theKing.transform.position = new Vector3(x, 1);

    private static float X(GameObject gameObject) => gameObject.transform.position.x;

    [Fact]
    public void AChargerRunsAtTheKingFasterEachFrameWhileItSeesHim()
    {
        World.InLevel();
        GameObject enemy = Enemy("Charger", -8);
        var detector = Detector(enemy);
        // The action adds speed while it charges, at the acceleration set here.
        var charge = enemy.AddComponent<AIActionChargeTelvitor>();
        charge.acelerationSpeed = 0.5f;
        AIBrain brain = Brain(enemy, State("Idle", detector, onTrue: "Charge"), State("Charge", detector, onFalse: "Idle", actions: charge));
        enemy.SetActive(true);

        // After 0.2 s the brain has gone from Idle to Charge with the King as target, the speed
        // has climbed from 3 to 18–20, and the charger has moved from -8 to between -6 and -3.
        Engine.Run(0.2f);
        Assert.Equal("Charge", brain.CurrentState.StateName);
        Assert.Equal(KingVariables._theKing.transform, brain.Target);
        Assert.InRange(X(enemy), -6f, -3f);
        Assert.InRange(enemy.GetComponent<CharacterHorizontalMovement>().MovementSpeed, 18f, 20f);

        // At x 19 the King is more than 10 units from the charger, beyond its ray, so the
        // detector's false branch sends the brain back to Idle.
        MoveKing(19);
        Engine.Run(0.1f);
        // The first 0.1 s lets the state change settle; x must then hold for 0.2 s, so Idle keeps
        // no charge speed.
        float stopped = X(enemy);
        Engine.Run(0.2f);
        Assert.Equal("Idle", brain.CurrentState.StateName);
        Assert.Equal(stopped, X(enemy), 3);
        Assert.Equal(15f, charge.aiSpeedWhenActive);
    }

    [Fact]
    public void ADodgerStepsBackOnceAStateUntilTheKingIsOutOfSight()
    {
        World.InLevel();
        GameObject enemy = Enemy("Dodger", -6);
        // Both directions let the dodger see the King whichever way it faces.
        var detector = Detector(enemy, 10f, DetectorLineTelvitorBatEnemy.DetectionDirections.Both);
        var dodge = enemy.AddComponent<AIActionDodgeTelvitor>();
        AIBrain brain = Brain(enemy, State("Watch", detector, onTrue: "Dodge"), State("Dodge", detector, onFalse: "Watch", actions: dodge));
        enemy.SetActive(true);

        // Within 0.1 s the dodge has set status 1 and speed 15 and moved the dodger toward
        // negative x, past -6.5.
        Engine.Run(0.1f);
        Assert.Equal(1, enemy.GetComponent<Animator>().GetInteger("status"));
        Assert.Equal(15f, enemy.GetComponent<CharacterHorizontalMovement>().MovementSpeed);
        Assert.True(X(enemy) < -6.5f);

        // By 0.7 s it has stepped about 5 units to between -11.5 and -10.5, which the test expects
        // to take the King out of the 10-unit ray, so the brain is back in Watch; x then holds,
        // one dodge per entry to the state.
        Engine.Run(0.6f);
        Assert.Equal("Watch", brain.CurrentState.StateName);
        float stopped = X(enemy);
        Assert.InRange(stopped, -11.5f, -10.5f);
        Engine.Run(0.2f);
        Assert.Equal(stopped, X(enemy), 3);
    }

    [Fact]
    public void AKnockedBackEnemyIsPushedAwayFromTheKingAsItsStateBegins()
    {
        World.InLevel();
        GameObject Knocked(float x)
        {
            GameObject enemy = Enemy("Knocked", x);
            var knockback = enemy.AddComponent<AIActionKnockbackTelvitor>();
            knockback.knockbackSpeed = 2f;
            // With no decision each enemy stays in Knockback, the only state.
            Brain(enemy, State("Knockback", null, actions: knockback));
            enemy.SetActive(true);
            return enemy;
        }
        // One enemy on each side of the King so that the two pushes go opposite ways.
        GameObject left = Knocked(-3), right = Knocked(3);

        Engine.Run(0.5f);

        // In 0.5 s each moves about 3 units outward, -3 to about -6 and 3 to about 6, and the left
        // one ends facing left.
        Assert.InRange(X(left), -6.5f, -5.5f);
        Assert.InRange(X(right), 5.5f, 6.5f);
        Assert.False(left.GetComponent<Character>().IsFacingRight);
    }

    [Fact]
    public void AGravityStateSetsTheGravityAndShieldsTheEnemyOnceItLands()
    {
        World.InLevel();
        GameObject enemy = Enemy("Stone", -14);
        // Raised to y 3 so it must fall before the grounded rule applies.
        enemy.transform.position = new Vector3(-14, 3);
        var detector = Detector(enemy);
        DamageOnTouch touch = enemy.AddComponent<DamageOnTouch>();
        var heavy = enemy.AddComponent<AIActionChangeGravity>();
        // Two instances of the same action: the heavy one sets gravity -50 and grants
        // invincibility only once grounded, the light one drops invincibility when its state
        // starts.
        heavy.changeGravityTo = -50f;
        heavy.invincibilityOnGrounded = true;
        var light = enemy.AddComponent<AIActionChangeGravity>();
        light.disableInvincibilityOnInit = true;
        // Heavy moves to Light once the detector sees the King; Light has no decision, so it
        // stays.
        Brain(enemy, State("Heavy", detector, onTrue: "Light", actions: heavy), State("Light", null, actions: light));
        enemy.SetActive(true);
        CorgiController controller = enemy.GetComponent<CorgiController>();
        Health health = enemy.GetComponent<Health>();

        // At 0.1 s the default gravity is already -50 while the enemy is still airborne and
        // vulnerable.
        Engine.Run(0.1f);
        Assert.Equal(-50f, controller.DefaultParameters.Gravity);
        Assert.False(health.Invulnerable);
        // By 0.5 s it has landed, so it is invulnerable and its touch damage is switched off.
        Engine.Run(0.4f);
        Assert.True(controller.State.IsGrounded);
        Assert.True(health.Invulnerable);
        Assert.False(touch.enabled);

        // At -8 the King is 6 units ahead of the right-facing enemy at -14, inside its 10-unit
        // front ray, which triggers Light.
        MoveKing(-8);
        Engine.Run(0.1f);
        // The live Parameters are expected at -30, with vulnerability and touch damage restored.
        Assert.Equal(-30f, controller.Parameters.Gravity);
        Assert.False(health.Invulnerable);
        Assert.True(touch.enabled);
    }

    /// <summary>A worm on the patrol of its brain, which the detector (both ways) keeps asking.</summary>
    private static CosmosDarkWormEnemyController Worm(float x, float detection = 10f)
    {
        GameObject enemy = Enemy("Dark worm", x);
        var detector = Detector(enemy, detection, DetectorLineTelvitorBatEnemy.DetectionDirections.Both);
        var patrol = enemy.AddComponent<AIActionPatrolTelvitor>();
        // Both states patrol and share one rule, Seen when the detector fires and Crawl otherwise,
        // so the state name tracks sight each frame.
        Brain(enemy, State("Crawl", detector, "Seen", "Crawl", patrol), State("Seen", detector, "Seen", "Crawl", patrol));
        // Fields are set by name: appear after 0.2 s, disappear after 0.3 s, chase within 5 units
        // at speed 2, bite within 1.5, with a 0.5 s attack cooldown.
        return enemy.AddComponent<CosmosDarkWormEnemyController>().With("appearDelay", 0.2f).With("disappearDelay", 0.3f)
            .With("attackCooldown", 0.5f).With("chaseDistance", 5f).With("chaseSpeed", 2f).With("chaseMaxTime", 10f)
            .With("attackDistance", 1.5f).With("turnCooldown", 0.2f);
    }

    [Fact]
    public void TheDetectorSeesTheKingAlongItsRayUnlessAWallHidesHim()
    {
        World.InLevel();
        CosmosDarkWormEnemyController worm = Worm(-6);
        // An appear delay of 100 s keeps the worm from surfacing, so only detection is observed.
        worm.With("appearDelay", 100f).gameObject.SetActive(true);
        AIBrain brain = worm.GetComponent<AIBrain>();

        Engine.Run(0.1f);
        Assert.Equal("Seen", brain.CurrentState.StateName);
        Assert.Equal(KingVariables._theKing.transform, brain.Target);
        Assert.True(worm.PlayerInRange);
        // The movement multiplier is expected to be 0 while the worm waits to surface.
        Assert.Equal(0f, worm.GetComponent<CharacterHorizontalMovement>().MovementSpeedMultiplier);

        // At 15 the King is 21 units from the unmoved worm at -6, past both 10-unit rays, so one
        // step clears the target and returns to Crawl.
        MoveKing(15);
        Engine.Step();
        Assert.Equal("Crawl", brain.CurrentState.StateName);
        Assert.Null(brain.Target);
        Assert.False(worm.PlayerInRange);

        MoveKing(0);
        Engine.Step();
        Assert.True(worm.PlayerInRange);
        // The wall at -3 stands between the worm at -6 and the King at 0, and on the Platforms
        // layer it blocks the ray.
        Wall(-3);
        Engine.Step();
        Assert.Equal("Crawl", brain.CurrentState.StateName);
        Assert.False(worm.PlayerInRange);
    }

    [Fact]
    public void ADarkWormSurfacesChasesAndBitesTheKingAndDiesWithItsFeedbacksStopped()
    {
        World.InLevel();
        CosmosDarkWormEnemyController worm = Worm(-6);
        // The bite feedbacks live on a child object so the test can watch them separately.
        MMFeedbacks bite = Part<MMFeedbacks>(worm.gameObject, "Bite feedbacks");
        worm.With("attackFeedbacks", bite).gameObject.SetActive(true);
        Animator animator = worm.GetComponent<Animator>();

        // Before the 0.2 s appear delay the worm has not moved and Appear is off; by 0.3 s it is
        // on.
        Engine.Run(0.1f);
        Assert.Equal(-6f, X(worm.gameObject), 3);
        Assert.False(animator.GetBool("Appear"));
        Engine.Run(0.2f);
        Assert.True(animator.GetBool("Appear"));
        // At 1.6 s WalkMod equals the chase speed 2; by 2.2 s the worm has closed to between -1.5
        // and 0 and bites, with its feedbacks playing.
        Engine.Run(1.3f);
        Assert.Equal(2f, animator.GetFloat("WalkMod"));
        Engine.Run(0.6f);
        Assert.True(animator.GetBool("Attack"));
        Assert.True(bite.IsPlaying);
        Assert.InRange(X(worm.gameObject), -1.5f, 0f);

        // Kill sets Death and stops the bite feedbacks; Unity's overloaded null check shows the
        // worm is not destroyed.
        worm.GetComponent<Health>().Kill();
        Assert.True(animator.GetBool("Death"));
        Assert.False(bite.IsPlaying);
        Assert.True(worm != null);

        // With the King far away, the revived worm moves 1 to 2 units in 0.5 s.
        MoveKing(19);
        worm.GetComponent<Health>().Revive();
        float revived = X(worm.gameObject);
        Engine.Run(0.5f);
        Assert.InRange(Math.Abs(X(worm.gameObject) - revived), 1f, 2f);
    }

    [Fact]
    public void ATrollTurnsAtAWallThenChargesAndStrikesTheKingItSees()
    {
        World.InLevel();
        GameObject enemy = Enemy("Troll", 10);
        // Both boxes are offset to the right so the test can see them mirror when the troll turns.
        enemy.GetComponent<BoxCollider2D>().offset = new Vector2(0.1f, 0);
        BoxCollider2D hurtBox = Part<BoxCollider2D>(enemy, "Hurt box");
        hurtBox.offset = new Vector2(0.3f, 0);
        var detector = Detector(enemy, 5f, DetectorLineTelvitorBatEnemy.DetectionDirections.Both);
        var patrol = enemy.AddComponent<AIActionPatrolTelvitor>();
        Brain(enemy, State("Patrol", detector, actions: patrol));
        // The hurt box's transform is given as codeTransform; patrol speed 4, run speed 8, attack
        // within 2 units.
        var troll = enemy.AddComponent<TrollEnemyController>().With("codeTransform", hurtBox.transform).With("patrolSpeed", 4f)
            .With("runSpeed", 8f).With("distanceToAttack", 2f).With("attacksRange", new Vector2(1, 1)).With("timeAfterAttack", 0.2f);
        // The wall centred at 12.5 with width 1 has its face at x 12, in the troll's path going
        // right from 10.
        Wall(12.5f);
        enemy.SetActive(true);
        Animator animator = enemy.GetComponent<Animator>();
        Character character = enemy.GetComponent<Character>();
        CharacterHorizontalMovement walk = enemy.GetComponent<CharacterHorizontalMovement>();

        // At 0.7 s it patrols with status 2 and has stopped at 11.4 before the wall.
        Engine.Run(0.7f);
        Assert.Equal(2, animator.GetInteger("status"));
        Assert.Equal(11.4f, X(enemy), 2);
        // After turning it faces left, both offsets are negated, 0.1 to -0.1 and 0.3 to -0.3, and
        // it is walking back below 11.
        Engine.Run(0.5f);
        Assert.False(character.IsFacingRight);
        Assert.Equal(-0.1f, enemy.GetComponent<BoxCollider2D>().offset.x, 3);
        Assert.Equal(-0.3f, hurtBox.offset.x, 3);
        Assert.True(X(enemy) < 11f);

        // Once the King is inside the 5-unit ray it runs at 8, with animator walkSpeed 1.2.
        Engine.Run(1.6f);
        Assert.Equal(8f, walk.MovementSpeed);
        Assert.Equal(1.2f, animator.GetFloat("walkSpeed"));
        // Within the 2-unit attack distance it strikes with status 3, at x between 1 and 2.1.
        Engine.Run(0.5f);
        Assert.Equal(3, animator.GetInteger("status"));
        Assert.InRange(X(enemy), 1f, 2.1f);
        // With the King at -19 it returns to patrol: status 1, speed 4 and walkSpeed 0.8.
        MoveKing(-19);
        Engine.Run(0.8f);
        Assert.Equal(1, animator.GetInteger("status"));
        Assert.Equal(4f, walk.MovementSpeed);
        Assert.Equal(0.8f, animator.GetFloat("walkSpeed"));
    }

    private static T Jumper<T>(GameObject enemy) where T : Component
    {
        // Walking speed 1 and a single jump; these forces are shared by the spider and jumper
        // tests, which both expect a horizontal speed near -4.4.
        enemy.GetComponent<CharacterHorizontalMovement>().MovementSpeed = 1f;
        enemy.AddComponent<CharacterJump>().NumberOfJumps = 1;
        return enemy.AddComponent<T>().With("maxHorizontalForce", 10f).With("verticalForce", 2f).With("forcePowerUp", 2f)
            .With("maxJumpForce", 7f).With("_animator", enemy.GetComponent<Animator>());
    }

    [Fact]
    public void ASpiderLeapsAtTheKingOncePerLandingWithADistanceScaledForce()
    {
        World.InLevel();
        GameObject enemy = Enemy("Spider", 6);
        var spider = Jumper<SpiderEnemyController>(enemy).With("timeBetweenAttacks", 2f);
        enemy.SetActive(true);
        CorgiController controller = enemy.GetComponent<CorgiController>();
        // 0.1 s lets the controllers settle before the first leap.
        Engine.Run(0.1f);

        // Action starts a leap with status 1; by 0.4 s the spider is airborne moving left at about
        // -4.4.
        spider.Action();
        Assert.Equal(1, enemy.GetComponent<Animator>().GetInteger("status"));
        Engine.Run(0.4f);
        Assert.False(controller.State.IsGrounded);
        Assert.Equal(-4.4f, controller.Speed.x, 1);
        // A second Action in mid-air adds no leap; after landing the status is 0 at x 2.5 to 3.5,
        // and x holds because the 2 s between attacks has not passed.
        spider.Action();
        Engine.Run(0.6f);

        Assert.True(controller.State.IsGrounded);
        Assert.Equal(0, enemy.GetComponent<Animator>().GetInteger("status"));
        float landed = X(enemy);
        Assert.InRange(landed, 2.5f, 3.5f);
        Engine.Run(0.3f);
        Assert.Equal(landed, X(enemy), 3);
    }

    [Fact]
    public void AJumperTurnsAndJumpsAtTheKingItSeesAndSparesHimWhileHeIsHurt()
    {
        World.InLevel();
        GameObject enemy = Enemy("Jumper", 6);
        var detector = Detector(enemy, 10f, DetectorLineTelvitorBatEnemy.DetectionDirections.Both);
        // The spider flag on the detector is what the jumper's sight depends on here.
        detector.spiderEnemy = true;
        Brain(enemy, State("Hunt", detector));
        var jumper = Jumper<JumpingEnemyController>(enemy);
        // The controller's component references are assigned directly, before activation.
        jumper._characterJump = enemy.GetComponent<CharacterJump>();
        jumper._characterHorizontalMovement = enemy.GetComponent<CharacterHorizontalMovement>();
        jumper._corgiController = enemy.GetComponent<CorgiController>();
        jumper._character = enemy.GetComponent<Character>();
        DamageOnTouch touch = enemy.AddComponent<DamageOnTouch>();
        // The King starts at -19, out of sight, so 0.4 s passes with no jump.
        MoveKing(-19);
        enemy.SetActive(true);
        Engine.Run(0.4f);

        // Back at 0 the King is 6 units away inside the ray: status 1, then a leap left at about
        // -4.4, landing at 2.5 to 3.5.
        MoveKing(0);
        Engine.Run(0.1f);
        Assert.Equal(1, enemy.GetComponent<Animator>().GetInteger("status"));
        Engine.Run(0.3f);
        Assert.False(jumper._corgiController.State.IsGrounded);
        Assert.False(jumper._character.IsFacingRight);
        Assert.Equal(-4.4f, jumper._corgiController.Speed.x, 1);
        Engine.Run(0.7f);
        Assert.True(jumper._corgiController.State.IsGrounded);
        Assert.InRange(X(enemy), 2.5f, 3.5f);

        // While the King's Hurt flag is on, touch damage goes off, and it stays off about 2 s
        // after the flag clears: still off at 1.9 s, on by 2.1 s.
        KingVariables._kingAnimator.SetBool("Hurt", true);
        Engine.Step();
        Assert.False(touch.enabled);
        KingVariables._kingAnimator.SetBool("Hurt", false);
        Engine.Run(1.9f);
        Assert.False(touch.enabled);
        Engine.Run(0.2f);
        Assert.True(touch.enabled);
    }

    /// <summary>An acid slime on the floor (or the ceiling) at x, leaving crystals every 0.5 s, with
    /// 100 health, of which 10 and the zone's (level 1) bring its 1 s fuse.</summary>
    private static AcidSlimeController AcidSlime(float x, float y, bool ceiling)
    {
        GameObject enemy = Enemy("Acid slime", x);
        enemy.transform.position = new Vector3(x, y);
        Health health = enemy.GetComponent<Health>();
        // DestroyOnDeath is off so the slime survives its explosion and can be revived.
        health.InitialHealth = health.MaximumHealth = 100;
        health.DestroyOnDeath = false;
        Brain(enemy, State("Patrol", null, actions: enemy.AddComponent<AIActionPatrolTelvitor>()));
        // Crystal prefabs carry Spawned so that Crystals can count their copies.
        GameObject Crystal(string name)
        {
            GameObject crystal = Engine.NewPrefab(name);
            crystal.AddComponent<Spawned>();
            return crystal;
        }
        Transform Point(string name, float localY)
        {
            Transform point = new GameObject(name).transform;
            point.SetParent(enemy.transform, false);
            point.localPosition = new Vector3(0, localY);
            return point;
        }
        // Floor crystals appear at the crystal point 0.3 below the centre; 10 lost health starts a
        // 1 s fuse.
        return enemy.AddComponent<AcidSlimeController>().With("ceilingWalking", ceiling).With("model", Point("Model", 0))
            .With("healthPointsToDie", 10f).With("timeToExplode", 1f).With("_crystalInstantiationPos", Point("Crystal point", -0.3f))
            .With("_crystalTrail", Crystal("Crystal")).With("_crystalTrailCeiling", Crystal("Ceiling crystal"))
            .With("_smokeSlime", Point("Smoke", -0.2f).gameObject).With("timeBetweenDropCrystal", 0.5f)
            .With("deathFeedbacks", Part<MMFeedbacks>(enemy, "Death")).With("explosionFeedbacks", Part<MMFeedbacks>(enemy, "Explosion"));
    }

    /// <summary>
    /// Unity names instantiated copies with a "(Clone)" suffix, so the prefabs themselves are never
    /// counted.
    /// </summary>
    private static int Crystals(string name) => Array.FindAll(Object.FindObjectsOfType<Spawned>(), c => c.name == name + "(Clone)").Length;

    [Fact]
    public void AnAcidSlimeLeavesCrystalsAndExplodesAfterItsFuseOnceHurtToItsThreshold()
    {
        World.InLevel();
        AcidSlimeController slime = AcidSlime(10, 0.5f, false);
        slime.gameObject.SetActive(true);
        Health health = slime.GetComponent<Health>();
        Animator animator = slime.GetComponent<Animator>();
        MMFeedbacks explosion = slime.Read<MMFeedbacks>("explosionFeedbacks");

        // With a drop every 0.5 s, two crystals exist by 1.1 s.
        Engine.Run(1.1f);
        Assert.Equal(2, Crystals("Crystal"));
        // 10 damage reaches the threshold and leaves the brain running; one more point trips the
        // fuse: brain off, speed 0, Explosion set, death feedbacks played once.
        health.Damage(10, KingVariables._theKing, 0f, 0f);
        Engine.Step();
        Assert.True(slime.GetComponent<AIBrain>().BrainActive);
        health.Damage(1, KingVariables._theKing, 0f, 0f);
        Engine.Step();
        Assert.False(slime.GetComponent<AIBrain>().BrainActive);
        Assert.Equal(0f, slime.GetComponent<CharacterHorizontalMovement>().MovementSpeed);
        Assert.True(animator.GetBool("Explosion"));
        Assert.Equal(1, slime.Read<MMFeedbacks>("deathFeedbacks").PlayCount);

        // The fuse is 1 s: alive at 0.9 s, dead by 1.1 s, explosion played once and the animator
        // disabled.
        Engine.Run(0.9f);
        Assert.True(health.IsAlive);
        Engine.Run(0.2f);
        Assert.False(health.IsAlive);
        Assert.Equal(1, explosion.PlayCount);
        Assert.False(animator.enabled);
    }

    [Fact]
    public void ARevivedSlimeDropsCrystalsAndExplodesAgain()
    {
        World.InLevel();
        AcidSlimeController slime = AcidSlime(10, 0.5f, false);
        slime.gameObject.SetActive(true);
        Health health = slime.GetComponent<Health>();
        // 20 damage trips the fuse at once, and 1.3 s covers the 1 s fuse.
        health.Damage(20, KingVariables._theKing, 0f, 0f);
        Engine.Run(1.3f);
        Assert.False(health.IsAlive);

        health.Revive();
        // Counting after Revive isolates new drops: two more in 1.1 s, animator on and speed back
        // to 3, then a second explosion.
        int crystals = Crystals("Crystal");
        Engine.Run(1.1f);
        Assert.Equal(crystals + 2, Crystals("Crystal"));
        Assert.True(slime.GetComponent<Animator>().enabled);
        Assert.Equal(3f, slime.GetComponent<CharacterHorizontalMovement>().MovementSpeed);
        health.Damage(20, KingVariables._theKing, 0f, 0f);
        Engine.Run(1.2f);
        Assert.False(health.IsAlive);
        Assert.Equal(2, slime.Read<MMFeedbacks>("explosionFeedbacks").PlayCount);
    }

    [Fact]
    public void ACeilingSlimeHangsUpsideDownAndWalksTheFloorForGoodOnceItFalls()
    {
        World.InLevel();
        // A 40-wide slab centred at y 3.5 spans y 3 to 4, just above the slime at 2.5.
        GameObject ceiling = Wall(0, 3.5f, 40f, 1f);
        AcidSlimeController slime = AcidSlime(10, 2.5f, true);
        slime.gameObject.SetActive(true);
        Transform model = slime.Read<Transform>("model");
        CorgiController controller = slime.GetComponent<CorgiController>();

        // While hanging, y stays 2.5, gravity is positive, the model is flipped and one ceiling
        // crystal appears in 0.6 s.
        Engine.Run(0.6f);
        Assert.Equal(2.5f, slime.transform.position.y, 3);
        Assert.True(controller.Parameters.Gravity > 0 && model.localScale.y < 0);
        Assert.Equal(1, Crystals("Ceiling crystal"));

        // Without the ceiling it falls to y 0.5, gravity turns negative and the model upright; its
        // one floor crystal sits at 0.5 − 0.3 = 0.2.
        Object.Destroy(ceiling);
        Engine.Run(1f);
        Assert.Equal(0.5f, slime.transform.position.y, 3);
        Assert.True(controller.Parameters.Gravity < 0 && model.localScale.y > 0);
        Assert.Equal(1, Crystals("Crystal"));
        Assert.Equal(0.2f, Array.Find(Object.FindObjectsOfType<Spawned>(), c => c.name == "Crystal(Clone)").transform.position.y, 3);
    }

    private static KillPlayerOnTouch Hazard(string layer, float x, string kind = null)
    {
        GameObject hazard = Scenes.Asleep("Hazard", x, 1);
        hazard.layer = LayerMask.NameToLayer(layer);
        hazard.AddComponent<BoxCollider2D>().isTrigger = true;
        KillPlayerOnTouch kill = hazard.AddComponent<KillPlayerOnTouch>();
        // kind names a boolean field on the hazard that is set true.
        if (kind != null) kill.With(kind, true);
        hazard.SetActive(true);
        return kill;
    }

    [Fact]
    public void AParryableHazardKillsAWeakKingOnTouchButNotThroughHisDarkShield()
    {
        World.InLevel();
        Health king = KingVariables._health;
        king.MaximumHealth = 100;
        // The King is at 30 of 100 health, with the dark shield up first.
        king.CurrentHealth = 30;
        KingVariables._skillController.DarkShieldActive = true;
        Hazard("Light", 0, "parryeable");

        // With the shield up nothing changes in 0.3 s; once it drops, one touch kills him and sets
        // Dead, TotalDie and the first-death flag.
        Engine.Run(0.3f);
        Assert.Equal(30, king.CurrentHealth);
        Assert.False(KingVariables._Character.TotalDie);

        KingVariables._skillController.DarkShieldActive = false;
        Engine.Run(0.2f);
        Assert.False(king.IsAlive);
        Assert.Equal(CharacterStates.CharacterConditions.Dead, KingVariables._Character.ConditionState.CurrentState);
        Assert.True(KingVariables._Character.TotalDie);
        Assert.True(king._firsTimeDie);
    }

    [Fact]
    public void BladesKillEnemiesAndHurtTheKingUnlessHeIsImmuneToTheirKind()
    {
        World.InLevel();
        Health king = KingVariables._health;
        king.MaximumHealth = king.CurrentHealth = 100;
        GameObject enemy = Enemy("Walker", 10);
        enemy.SetActive(true);
        // One blade sits on the walker at 10, the other at x 0, where the test expects it to reach
        // the King.
        Hazard("FixedEnemies", 10);
        Hazard("FixedEnemies", 0);

        // The walker is destroyed and the King loses 30, 100 to 70, with BladeContact set.
        Engine.Run(0.5f);
        Assert.True(enemy == null);
        Assert.Equal(70, king.CurrentHealth);
        Assert.True(LevelManager.Instance.BladeContact);

        // Immunity to spikes stops further blade damage over 2.5 s, but a light projectile still
        // takes 30, 70 to 40.
        king.ImmuneToSpikes = true;
        Engine.Run(2.5f);
        Assert.Equal(70, king.CurrentHealth);
        Hazard("Light", 0, "lightProyectile");
        Engine.Run(0.1f);
        Assert.Equal(40, king.CurrentHealth);
    }

    [Fact]
    public void TheKingDiesAsHeLeavesTheKillZone()
    {
        World.InLevel();
        GameObject zone = Scenes.Asleep("Kill zone", 0, 1);
        // A 10 by 4 zone centred at (0, 1) reaches x -5 to 5.
        zone.AddComponent<KillPlayerOnExit>().With("killZoneSize", new Vector2(10, 4));
        zone.SetActive(true);

        // At 4.9 the King is still inside; at 6 he is outside, and one step is enough to kill him.
        MoveKing(4.9f);
        Engine.Run(0.1f);
        Assert.True(KingVariables._health.IsAlive);
        MoveKing(6);
        Engine.Step();
        Assert.False(KingVariables._health.IsAlive);
    }

    [Fact]
    public void AGuardedEnemyIsHurtOnlyFromItsOpenSide()
    {
        World.InLevel();
        GameObject enemy = Enemy("Guarded", 5);
        // DamageSource is a private nested type, so the list is built by reflection to match the
        // field's element type.
        Type bandType = typeof(DamageSourcesValidator).GetNestedType("DamageSource", BindingFlags.NonPublic);
        var bands = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(bandType));
        // A single band covering angles 90 to 270.
        bands.Add(Activator.CreateInstance(bandType, true).With("angle", new Vector2(90, 270)));
        enemy.AddComponent<DamageSourcesValidator>().With("damageSources", bands);
        enemy.SetActive(true);
        Engine.Step();
        Health health = enemy.GetComponent<Health>();

        // From x 5 the hit lands, 10 to 7, and leaves the enemy invulnerable; after moving to -5 a
        // second hit leaves health at 7.
        health.Damage(3, KingVariables._theKing, 0f, 0f);
        Assert.Equal(7, health.CurrentHealth);
        Assert.True(health.Invulnerable);
        enemy.transform.position = new Vector3(-5, 0.5f);
        health.Damage(3, KingVariables._theKing, 0f, 0f);
        Assert.Equal(7, health.CurrentHealth);
    }

    [Fact]
    public void AnEnemyOffScreenIsFrozenAndWakesWhenBackInView()
    {
        World.InLevel();
        GameObject enemy = Enemy("Far enemy", 5);
        GameObject model = Part<SpriteRenderer>(enemy, "Model").gameObject;
        enemy.GetComponent<Character>().CharacterModel = model;
        Brain(enemy, State("Patrol", null, actions: enemy.AddComponent<AIActionPatrolTelvitor>()));
        Part<EnemyOptimizer>(enemy, "Optimizer");
        enemy.SetActive(true);
        AIBrain brain = enemy.GetComponent<AIBrain>();
        // The behaviours expected to switch off when far and back on when near.
        Behaviour[] frozen = { brain, enemy.GetComponent<Character>(), enemy.GetComponent<CorgiController>(), enemy.GetComponent<CharacterHorizontalMovement>() };
        Engine.Run(0.1f);

        // At 18 the enemy is off screen: within 0.1 s the brain stops, all four behaviours, the
        // rigidbody and the model are off, and x holds over 0.2 s.
        enemy.transform.position = new Vector3(18, 0.5f);
        Engine.Run(0.1f);
        Assert.False(brain.BrainActive);
        Assert.All(frozen, part => Assert.False(part.enabled));
        Assert.False(enemy.GetComponent<Rigidbody2D>().simulated || model.activeSelf);
        float x = X(enemy);
        Engine.Run(0.2f);
        Assert.Equal(x, X(enemy));

        // Back at 5 everything returns, and the patrol moves it past 5 within 0.1 s.
        enemy.transform.position = new Vector3(5, 0.5f);
        Engine.Run(0.1f);
        Assert.True(brain.BrainActive);
        Assert.All(frozen, part => Assert.True(part.enabled));
        Assert.True(enemy.GetComponent<Rigidbody2D>().simulated && model.activeSelf);
        Engine.Run(0.1f);
        Assert.True(X(enemy) > 5f);
    }

    [Fact]
    public void AnUnseenEnemyIsSwitchedOffUntilItsSightRendererIsSeenAgain()
    {
        World.InLevel();
        GameObject enemy = Enemy("Crawler", 5);
        SpriteRenderer body = enemy.AddComponent<SpriteRenderer>();
        Pushable pushable = enemy.AddComponent<Pushable>();
        // Visibility is judged by the child Sight renderer, not the body renderer.
        Part<SpriteRenderer>(enemy, "Sight").gameObject.AddComponent<VisibleOnCameraParent>();
        enemy.SetActive(true);
        Behaviour[] parts = { enemy.GetComponent<CorgiController>(), enemy.GetComponent<Character>(), pushable };
        Engine.Run(0.1f);

        // Out of view, the controller, character, pushable and body renderer switch off in one
        // step, and back in view they return in one step.
        enemy.transform.position = new Vector3(18, 0.5f);
        Engine.Step();
        Assert.All(parts, part => Assert.False(part.enabled));
        Assert.False(body.enabled);
        enemy.transform.position = new Vector3(5, 0.5f);
        Engine.Step();
        Assert.All(parts, part => Assert.True(part.enabled));
        Assert.True(body.enabled);
    }
}
