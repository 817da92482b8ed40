/*
 * Tests for components that feed per-renderer material values, strip lights or particles by saved
 * settings, hide objects by platform, build a light-aura mesh and rewrite feedback settings. Most
 * tests create an object asleep, set fields by name with With, activate it, call Engine.Step once,
 * and then read the renderer's property block or the scene. The four material fields are shared by
 * Settings and the assertions, which compare materials by reference. The rotation-fixer test calls
 * Fix and Fix2 directly instead of stepping.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using VolumetricLights;
using Xunit;
using Uump = UltimateUniversalMaterialParameters;

public class MaterialTests : EngineTest
{
    /// <summary>
    /// These are fields so that Assert.Same can check which material a renderer ended up with;
    /// xUnit builds a new class instance for each test, so no test sees another's materials.
    /// </summary>
    private readonly Material opaque = new Material(new Shader("Universal/Opaque"));
    private readonly Material opaqueWind = new Material(new Shader("Universal/OpaqueWind"));
    private readonly Material additive = new Material(new Shader("Universal/Additive"));
    private readonly Material alpha = new Material(new Shader("Universal/Alpha"));

    /// <summary>
    /// The multiply material is new on each call and never kept, so no test can check it by
    /// reference.
    /// </summary>
    private SettingsParameters Settings(Uump.Mat mode) => new SettingsParameters
    {
        material = mode, opaqueMaterial = opaque, opaqueWindMaterial = opaqueWind, additiveMaterial = additive, alphaMaterial = alpha,
        multiplyMaterial = new Material(new Shader("Universal/Multiply"))
    };

    /// <summary>
    /// The renderer's per-renderer overrides are copied into a fresh block, which is where the
    /// components under test write their values.
    /// </summary>
    private static MaterialPropertyBlock Block(Renderer renderer)
    {
        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        return block;
    }

    /// <summary>
    /// The sprite gets its component configured while still asleep, so settings, wind and
    /// ignoreWindManager are in place before activation runs its code.
    /// </summary>
    private SpriteRenderer Parameters(string name, Uump.Mat mode, WindParameters wind, bool ignoreWindManager = false)
    {
        GameObject sprite = Scenes.Asleep(name);
        var renderer = sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Uump>().With("settings", Settings(mode)).With("wind", wind).With("ignoreWindManager", ignoreWindManager);
        sprite.SetActive(true);
        return renderer;
    }

    [Fact]
    public void MaterialManagerGivesItsDepthColourAndWindToEachMaterial()
    {
        World.InLevel();
        GameObject manager = Scenes.Asleep("Materials");
        // These manager values set the expected numbers. Small objects get horizontal wind with
        // speed X 2 and mask power 3. Big objects get vertical wind with speed Y 4. Depth colour
        // is on with camera Z -10.
        manager.AddComponent<MaterialManager>().With("zColor", Uump.Status.On).With("camZ", -10f)
            .With("smallWindDirection", Uump.WindDirection.Horizontal).With("smallWindSpeedX", 2f).With("smallMaskPower", 3f)
            .With("bigWindDirection", Uump.WindDirection.Vertical).With("bigWindSpeedY", 4f);
        manager.SetActive(true);
        // The grass asks for Opaque yet is expected to draw with the opaque-wind material.
        SpriteRenderer grass = Parameters("Grass", Uump.Mat.Opaque, new WindParameters { objectSize = MaterialManager.ObjectSize.Small });
        // The tree ignores the wind manager and brings its own vertical wind at speed Y 7.
        SpriteRenderer tree = Parameters("Tree", Uump.Mat.Opaque,
            new WindParameters { wind = Uump.WindDirection.Vertical, objectSize = MaterialManager.ObjectSize.Big, windSpeedY = 7f }, true);
        SpriteRenderer glow = Parameters("Glow", Uump.Mat.Additive, new WindParameters { objectSize = MaterialManager.ObjectSize.Big });
        // The Amplify components take only an object size; the generic parameter lets one helper
        // create both the opaque and the additive kind.
        SpriteRenderer Amplify<T>(string name, MaterialManager.ObjectSize size) where T : AmplifyMaterialParameters
        {
            GameObject sprite = Scenes.Asleep(name);
            var renderer = sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<T>().With("objectSize", size);
            sprite.SetActive(true);
            return renderer;
        }
        SpriteRenderer bush = Amplify<AmplifyMaterialParameters>("Bush", MaterialManager.ObjectSize.Small);
        SpriteRenderer flare = Amplify<AmplifyAddMaterialParameters>("Flare", MaterialManager.ObjectSize.Big);

        Engine.Step();

        MaterialPropertyBlock block = Block(grass);
        Assert.Same(opaqueWind, grass.sharedMaterial);
        // Small wind traced through: the horizontal direction reads as _Wind 1, with speed X 2 and
        // mask power 3 copied from the manager.
        Assert.Equal((1f, 2f, 3f), (block.GetFloat("_Wind"), block.GetFloat("_WindSpeedX"), block.GetFloat("_MaskPower")));
        // Depth colour On reads as _ZColor 1.
        Assert.Equal((1f, -10f), (block.GetFloat("_ZColor"), block.GetFloat("_CamZ")));
        // The seed is random, so only its range is checked.
        Assert.InRange(block.GetFloat("_WindRandomSeed"), 0f, 999f);
        // The tree keeps its own wind; the additive glow keeps its own depth colour.
        Assert.Equal((7f, -10f), (Block(tree).GetFloat("_WindSpeedY"), Block(tree).GetFloat("_CamZ")));
        Assert.Same(additive, glow.sharedMaterial);
        Assert.Equal((4f, 0f), (Block(glow).GetFloat("_WindSpeedY"), Block(glow).GetFloat("_CamZ")));
        // The Amplify kinds, opaque and additive, take the depth colour and the wind of their size.
        Assert.Equal((-10f, 1f, 2f), (Block(bush).GetFloat("_CamZ"), Block(bush).GetFloat("_Wind"), Block(bush).GetFloat("_WindSpeedX")));
        // The big flare gets the vertical direction, which reads as _Wind 2, and the manager's
        // speed Y 4.
        Assert.Equal((-10f, 2f, 4f), (Block(flare).GetFloat("_CamZ"), Block(flare).GetFloat("_Wind"), Block(flare).GetFloat("_WindSpeedY")));
    }

    [Fact]
    public void TheLevelsKingOverrideIsAppliedToTheKingsMaterial()
    {
        World.InLevel();
        // The override lives on the level manager with alpha mode and camera Z -12. The king's own
        // component must pick both up.
        Singleton<LevelManager>.Instance.gameObject.AddComponent<Uump>().With("settings", Settings(Uump.Mat.Alpha))
            .With("depthOfField", new DOFParameters { zColor = Uump.Status.On, camZ = -12f }).kingOverride = true;
        var renderer = KingVariables._theKing.AddComponent<SpriteRenderer>();
        KingVariables._theKing.AddComponent<KingMaterialParameters>();

        Engine.Step();

        Assert.Same(alpha, renderer.sharedMaterial);
        Assert.Equal(-12f, Block(renderer).GetFloat("_CamZ"));
    }

    [Fact]
    public void WaterfallWritesItsSpeedAndColourIntoTheBlock()
    {
        GameObject waterfall = Scenes.Asleep("Waterfall");
        var renderer = waterfall.AddComponent<SpriteRenderer>();
        // The shared material's speed of 3 differs from the component's 2, so the reset below can
        // be told apart from the first write.
        var shared = new Material(new Shader("Universal/Waterfall"));
        shared.SetFloat("_Speed", 3f);
        renderer.sharedMaterial = shared;
        var parameters = waterfall.AddComponent<WaterfallMaterialParameters>().With("speed", 2f).With("normalStrength", 0.5f);
        waterfall.SetActive(true);

        Engine.Step();

        Assert.Equal((2f, 0.5f), (Block(renderer).GetFloat("_Speed"), Block(renderer).GetFloat("_NormalStrength")));
        // The reset button reads the shared material's values and keeps drawing with it.
        parameters.LoadDefaultProperties();
        // After the reset the block holds the shared material's 3 instead of the component's 2.
        Assert.Equal(3f, Block(renderer).GetFloat("_Speed"));
        Assert.Same(shared, renderer.sharedMaterial);
    }

    [Fact]
    public void LightControllerRemovesTheLightWhenLightsAreSavedOff()
    {
        ESAsync.Initialize();
        // The setting is saved before the lamp activates, so the controller reads it on its first
        // run.
        ESAsync.SaveGlobal("lightsEnabled", false);
        GameObject lamp = Scenes.Asleep("Lamp");
        lamp.AddComponent<Light2D>();
        lamp.AddComponent<LightController>();

        lamp.SetActive(true);
        Engine.Step();

        // Unity's overloaded == reports a destroyed component as null, which Assert.Null would not
        // see.
        Assert.True(lamp.GetComponent<Light2D>() == null);
    }

    [Fact]
    public void ParticleControllerRemovesTheParticlesWhenParticlesAreSavedOff()
    {
        ESAsync.Initialize();
        ESAsync.SaveGlobal("particlesEnabled", false);
        GameObject dust = Scenes.Asleep("Dust");
        dust.AddComponent<ParticleSystem>();
        dust.AddComponent<ParticleController>();

        dust.SetActive(true);
        Engine.Step();

        Assert.True(dust.GetComponent<ParticleSystem>() == null);
    }

    [Fact]
    public void OnPcNoConsoleConfigRunsAndOverriddenChildrenStayHidden()
    {
        // This light is created active and outside the optimizer. It stays on because the PS4
        // config does not apply on PC.
        var light = new GameObject("Volumetric light");
        light.AddComponent<VolumetricLight>();
        GameObject optimizer = Scenes.Asleep("Optimizer");
        optimizer.AddComponent<PlatformOptimizer>().With("PS4Config", new PlatformOptimizer.PlatformConfig { disableVolumetricLights = true });
        GameObject props = Scenes.Asleep("Console props");
        var child = new GameObject("Prop");
        child.transform.SetParent(props.transform);
        // The child is active when created, so finding it inactive afterwards shows the override
        // hid it even though the Switch config would enable children.
        props.AddComponent<PlatformOptimizerOverride>().With("SwitchConfig", new PlatformOptimizerOverride.PlatformConfig { enableChildren = true });

        optimizer.SetActive(true);
        props.SetActive(true);
        Engine.Step();

        Assert.True(light.activeSelf);
        Assert.False(child.activeSelf);
    }

    [Fact]
    public void LightAuraBuildsAClosedCircleMeshAroundTheKing()
    {
        World.InLevel();
        var crate = new GameObject("Crate") { transform = { position = new Vector3(3, 1) } };
        crate.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
        var rays = new GameObject("Rays");
        GameObject aura = Scenes.Asleep("Aura");
        // With 4 segments the mesh has four rim vertices plus the centre at index 4.
        aura.AddComponent<ScrLightAura2D>().With("shadowcastObjects", new[] { crate }).With("_rays", rays).With("segments", 4);
        aura.SetActive(true);

        // Printed captures the output written during the step; the aura logs triangle indices.
        string log = Scene.Printed(() => Engine.Step());

        Mesh mesh = rays.GetComponent<MeshFilter>().mesh;
        Assert.Equal("newRayMesh", mesh.name);
        // The first rim vertex is 20 degrees off the up axis at length 10: roughly (3.42, 9.40).
        // Vector3 == compares with a small tolerance.
        float angle = 20f * Mathf.Deg2Rad;
        Assert.True(new Vector3(Mathf.Sin(angle) * 10f, Mathf.Cos(angle) * 10f) == mesh.vertices[0]);
        Assert.True(Vector3.zero == mesh.vertices[4]);
        // The triangles form a fan around the centre, and the last one returns to vertex 0, which
        // closes the circle.
        Assert.Equal(new[] { 4, 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0 }, mesh.triangles);
        Assert.StartsWith("4\n0\n1\n", log);
    }

    [Fact]
    public void RotationFixerSetsEveryInstantiateFeedbackAsTheEditorButtonsDo()
    {
        var boss = new GameObject("Boss");
        var spawn = new GameObject("Spawn");
        spawn.transform.SetParent(boss.transform);
        var spawnFeedback = spawn.AddComponent<MMFeedbackInstantiateObject>();
        var attached = new GameObject("Attached");
        attached.transform.SetParent(boss.transform);
        attached.SetActive(false);
        var attachedFeedback = attached.AddComponent<MMFeedbackInstantiateObject>();
        attachedFeedback.instantiateAsChildren = true;
        // One child is inactive and instantiates as children, so the two Fix methods can be seen
        // treating each case apart.
        var fixer = boss.AddComponent<FeedbacksRotationFixer>();

        // Fix reaches the inactive child and points its feedback at its own transform, with
        // position, rotation and offset on.
        fixer.Fix();
        Assert.True(attachedFeedback.instantiateOnThisPosition && attachedFeedback.inheritRotation && attachedFeedback.rotateOffset);
        Assert.Same(attached.transform, attachedFeedback.transformToInstantiate);

        // Fix2 sets up the plain spawn feedback. It also undoes Fix on the attached one, clearing
        // its flags and transform and turning parentRotation on.
        fixer.Fix2();
        Assert.True(spawnFeedback.instantiateOnThisPosition && spawnFeedback.inheritRotation && !spawnFeedback.parentRotation);
        Assert.Same(spawn.transform, spawnFeedback.transformToInstantiate);
        Assert.False(attachedFeedback.instantiateOnThisPosition || attachedFeedback.inheritRotation || attachedFeedback.rotateOffset);
        Assert.True(attachedFeedback.parentRotation && attachedFeedback.transformToInstantiate == null);
    }
}
