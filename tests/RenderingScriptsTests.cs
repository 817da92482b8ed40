/*
 * Exercises the rendering helper components one at a time. Each test builds bare GameObjects, sets
 * private fields through With and reflection, steps the engine, and reads back what the component
 * wrote to a camera query, a shader, a material or a renderer's MaterialPropertyBlock. Most
 * components are added to an object from Scenes.Asleep and their fields are set before
 * SetActive(true). Some tests step twice before asserting, and the arrow mask stops copying once
 * its renderer leaves the view. The three private helpers at the end build the non-public nested
 * parameter types that the parameter-array components read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;

public class RenderingScriptsTests : EngineTest
{
    /// <summary>
    /// The camera sits at (10, 5) with orthographic size 9. The asserts bound the view to x from -6
    /// up to but not including 26, and y from -4 to 14: a half-width of 16 against a half-height of
    /// 9.
    /// </summary>
    [Fact]
    public void MainCameraUtilitiesAnswersWhatTheViewHolds()
    {
        var cameraObject = new GameObject("Main Camera");
        cameraObject.transform.position = new Vector3(10, 5, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 9f;
        cameraObject.AddComponent<MainCameraUtilities>();

        Engine.Step();

        Assert.Same(camera, MainCameraUtilities.MainCamera);
        Assert.True(MainCameraUtilities.VisibleOnMainCamera(new Vector2(-6, 5)));
        Assert.True(MainCameraUtilities.VisibleOnMainCamera(new Vector2(25.9f, 13.9f)));
        Assert.False(MainCameraUtilities.VisibleOnMainCamera(new Vector2(26, 5)));
        // Rects and bounds count as visible when they overlap the view. Bounds pass even slightly
        // past the edge: a box with min x 27 is visible, while one with min x 28.5 is not.
        Assert.True(MainCameraUtilities.VisibleOnMainCamera(new Rect(25, 0, 2, 2)));
        Assert.True(MainCameraUtilities.VisibleOnMainCamera(new Bounds(new Vector3(27.5f, 5), Vector3.one)));
        Assert.False(MainCameraUtilities.VisibleOnMainCamera(new Bounds(new Vector3(29f, 5), Vector3.one)));
    }

    [Fact]
    public void VisibleOnCameraTurnsItsTargetOffASecondAfterLeavingTheView()
    {
        // The marker's SpriteRenderer decides visibility, and the target is the separate object
        // that the component switches on and off.
        new GameObject("Camera") { transform = { position = new Vector3(0, 0, -10) } }.AddComponent<Camera>();
        var target = new GameObject("Enemy");
        var marker = new GameObject("Marker");
        marker.AddComponent<SpriteRenderer>();
        marker.AddComponent<VisibleOnCamera>().gameobject = target;
        Engine.Step();

        // After the marker leaves the view, the target is still active at 0.9 s and is off by 1.1
        // s. Coming back turns it on within one step.
        marker.transform.position = new Vector3(50, 0);
        Engine.Step();
        Engine.Run(0.9f);
        Assert.True(target.activeSelf);
        Engine.Run(0.2f);
        Assert.False(target.activeSelf);

        marker.transform.position = Vector3.zero;
        Engine.Step();
        Assert.True(target.activeSelf);
        // Leaving for half a second and then returning resets the countdown, so a full second
        // later the target is still active.
        marker.transform.position = new Vector3(50, 0);
        Engine.Run(0.5f);
        marker.transform.position = Vector3.zero;
        Engine.Run(1f);
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void ScrDebugShadersPrintsEachShaderProperty()
    {
        // The fake shader has one property of each kind so the log shows how each is printed. That
        // covers a colour, a range, a vector (zeros when unset) and a texture (null when unset).
        var shader = new Shader("Custom/Glow", ("_Color", ShaderPropertyType.Color), ("_Power", ShaderPropertyType.Range),
            ("_Offset", ShaderPropertyType.Vector), ("_MainTex", ShaderPropertyType.Texture));
        var material = new Material(shader) { name = "Glow" };
        material.SetColor("_Color", new Color(1, 0, 0));
        material.SetFloat("_Power", 0.5f);
        var lamp = new GameObject("Lamp");
        lamp.AddComponent<MeshRenderer>().sharedMaterial = material;
        GameObject debug = Scenes.Asleep("Debug");
        debug.AddComponent<ScrDebugShaders>().With("obj", new[] { lamp });
        debug.SetActive(true);

        string log = Scene.Printed(() => Engine.Step());

        Assert.Contains("ShaderName: Custom/Glow", log);
        // The (Instance) suffix shows that the printed material is a per-renderer copy of the
        // shared one.
        Assert.Contains("MaterialName: Glow (Instance)", log);
        Assert.Contains("_Color: RGBA(1.000, 0.000, 0.000, 1.000)", log);
        Assert.Contains("_Power: 0.5", log);
        Assert.Contains("_Offset: (0.00, 0.00, 0.00, 0.00)", log);
        Assert.Contains("_MainTex: null", log);
    }

    [Fact]
    public void SaveMenuComputeShaderGetsTheObjectsAndSettingsEachFrame()
    {
        var shader = new ComputeShader();
        var sprites = Enumerable.Range(0, 3).Select(i => new GameObject("Sprite " + i).AddComponent<SpriteRenderer>().gameObject).ToList();
        GameObject menu = Scenes.Asleep("Save menu");
        menu.AddComponent<scrComputeShaderSaveMenu>().With("objectsVis", sprites);
        var script = menu.GetComponent<scrComputeShaderSaveMenu>();
        script.computeShader = shader;
        script.yIntensity = 2f;
        script.rotSpeed = 0.5f;
        menu.SetActive(true);

        Engine.Run(0.1f);

        // resolution receives the number of objects in objectsVis, three here, and time matches
        // Time.time for the same frame.
        Assert.Equal(3f, shader.GetFloat("resolution"));
        Assert.Equal(2f, shader.GetFloat("yIntensity"));
        Assert.Equal(0.5f, shader.GetFloat("rotSpeed"));
        Assert.Equal(Time.time, shader.GetFloat("time"));
    }

    [Fact]
    public void HudMaterialRectGetsTheSpriteUVs()
    {
        var material = new Material(new Shader("UI/HUD"));
        Image Icon(Rect rect)
        {
            GameObject icon = Scenes.Asleep("Icon");
            var image = icon.AddComponent<Image>();
            image.sprite = Sprite.Create(new Texture2D(256, 256), rect, Vector2.zero);
            image.material = material;
            icon.AddComponent<scrHUDmaterialRect>();
            icon.SetActive(true);
            return image;
        }

        // Each value is the sprite rect divided by the texture size of 256: (64, 0, 32, 128) gives
        // (0.25, 0, 0.125, 0.5) and (0, 128, 128, 64) gives (0, 0.5, 0.5, 0.25). The first icon
        // keeps its values after the second is set up, even though both started from the same
        // material.
        Image image = Icon(new Rect(64, 0, 32, 128));
        Image other = Icon(new Rect(0, 128, 128, 64));

        Assert.Equal(new Vector4(0.25f, 0, 0.125f, 0.5f), image.material.GetVector("_SpriteRect"));
        Assert.Equal(new Vector4(0, 0.5f, 0.5f, 0.25f), other.material.GetVector("_SpriteRect"));
    }

    [Fact]
    public void ArrowMaskCopiesTheArrowSlotsWhileVisible()
    {
        new GameObject("Camera") { transform = { position = new Vector3(0, 0, -10) } }.AddComponent<Camera>();
        var wall = new GameObject("Wall");
        var renderer = wall.AddComponent<SpriteRenderer>();
        wall.AddComponent<scrMaterialArrowMask>();
        // arrowPos1 and maskState3 are static, so every arrow mask reads the same slots. Two steps
        // pass before the block is checked.
        scrMaterialArrowMask.arrowPos1 = new Vector3(4, 2);
        scrMaterialArrowMask.maskState3 = 0.5f;

        Engine.Step();
        Engine.Step();
        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Assert.Equal(new Vector4(4, 2, 0, 0), block.GetVector("_arrowPos1"));
        Assert.Equal(0.5f, block.GetFloat("_maskState3"));

        // Once the wall is far out of view, the new arrowPos1 is not copied and the block keeps
        // the old (4, 2).
        wall.transform.position = new Vector3(100, 0);
        Engine.Step();
        scrMaterialArrowMask.arrowPos1 = new Vector3(9, 9);
        Engine.Step();
        renderer.GetPropertyBlock(block);
        Assert.Equal(new Vector4(4, 2, 0, 0), block.GetVector("_arrowPos1"));
    }

    [Fact]
    public void RandomSeedGoesIntoTheRenderersOwnMaterial()
    {
        var shared = new Material(new Shader("Sprites/Noise"));
        GameObject cloud = Scenes.Asleep("Cloud");
        var renderer = cloud.AddComponent<SpriteRenderer>();
        renderer.sharedMaterial = shared;
        cloud.AddComponent<scrMaterialRandomSeed>().With("randomSeed", new Vector2(10, 20)).With("paramName", "_Seed");
        cloud.SetActive(true);

        Engine.Step();

        // The renderer ends up with its own material copy holding a seed drawn from the 10 to 20
        // range, while the shared material keeps 0.
        Assert.NotSame(shared, renderer.sharedMaterial);
        Assert.InRange(renderer.sharedMaterial.GetFloat(Shader.PropertyToID("_Seed")), 10f, 20f);
        Assert.Equal(0f, shared.GetFloat(Shader.PropertyToID("_Seed")));
    }

    [Fact]
    public void ParameterArraySharesStartAndUpdateValuesOverAllRenderers()
    {
        var target = new GameObject("Target") { transform = { position = new Vector3(7, 8) } };
        Renderer[] renderers = { new GameObject("Front").AddComponent<SpriteRenderer>(), new GameObject("Back").AddComponent<MeshRenderer>() };
        GameObject feeder = Scenes.Asleep("Feeder");
        var script = feeder.AddComponent<scrMaterialSetParameterArrayMultipleMats>().With("rend", renderers);
        Type type = script.GetType();
        // The start parameters are a Vector, plus a Float whose random range is (5, 5), so the
        // drawn seed is exactly 5. The update parameter sets a float and the target's position,
        // and leaves the rotation and scale names empty.
        script.With("startparameters", Parameters(type, "StartParameter",
            Parameter(type, "StartParameter", ("type", Kind(type, "Vector")), ("paramName", "_Tint"), ("vectorVar", new Vector4(1, 2, 3, 4))),
            Parameter(type, "StartParameter", ("type", Kind(type, "Float")), ("paramName", "_Seed"), ("randomSeed", new Vector2(5, 5)))));
        script.With("updateparameters", Parameters(type, "UpdateParameter",
            Parameter(type, "UpdateParameter", ("floatParamName", "_Glow"), ("floatValue", 0.75f), ("positionParamName", "_Target"),
                ("rotationParamName", ""), ("scaleParamName", ""), ("lossyScaleParamName", ""), ("transform", target.transform))));

        feeder.SetActive(true);
        Engine.Step();

        // The SpriteRenderer and the MeshRenderer get the same values, with the target at (7, 8)
        // arriving as (7, 8, 0, 0).
        foreach (Renderer renderer in renderers)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            Assert.Equal(new Vector4(1, 2, 3, 4), block.GetVector("_Tint"));
            Assert.Equal(5f, block.GetFloat("_Seed"));
            Assert.Equal(0.75f, block.GetFloat("_Glow"));
            Assert.Equal(new Vector4(7, 8, 0, 0), block.GetVector("_Target"));
        }
    }

    [Fact]
    public void ParameterArrayFeedsSpriteUVsWithNoStartParameters()
    {
        var front = new GameObject("Front").AddComponent<SpriteRenderer>();
        front.sprite = Sprite.Create(new Texture2D(256, 256), new Rect(128, 0, 64, 32), Vector2.zero);
        var back = new GameObject("Back").AddComponent<MeshRenderer>();
        // One feeder per renderer, each given only update parameters, so the test never sets the
        // start array.
        foreach (Renderer renderer in new Renderer[] { front, back })
        {
            GameObject feeder = Scenes.Asleep("Feeder");
            var script = feeder.AddComponent<scrMaterialSetParameterArrayMultipleMats>().With("rend", new[] { renderer });
            Type type = script.GetType();
            script.With("updateparameters", Parameters(type, "UpdateParameter",
                Parameter(type, "UpdateParameter", ("floatParamName", "_Glow"), ("floatValue", 0.75f), ("positionParamName", ""),
                    ("rotationParamName", ""), ("scaleParamName", ""), ("lossyScaleParamName", ""), ("UVs", true), ("uvParam", "_UV"))));
            feeder.SetActive(true);
        }

        Engine.Step();

        var block = new MaterialPropertyBlock();
        front.GetPropertyBlock(block);
        // On the 256 texture, the 64 by 32 rect gives width 0.25 and height 0.125, with y 0 and x
        // -0.5. The MeshRenderer has no sprite but still receives the float.
        Assert.Equal(new Vector4(-0.5f, 0, 0.25f, 0.125f), block.GetVector("_UV"));
        back.GetPropertyBlock(block);
        Assert.Equal(0.75f, block.GetFloat("_Glow"));
    }

    [Fact]
    public void FlipbookHoldsFrameZeroThroughTheDelayThenPlaysItsCycle()
    {
        var material = new Material(new Shader("Sprites/Flipbook"));
        // A 4 by 4 sheet at 8 frames per second is 16 frames, a 2 s cycle. randomDelay (1, 1)
        // fixes the delay at 1 s.
        material.SetInt("_Cols", 4);
        material.SetInt("_Rows", 4);
        material.SetInt("_AnimFPS", 8);
        GameObject torch = Scenes.Asleep("Torch");
        var renderer = torch.AddComponent<SpriteRenderer>();
        renderer.sharedMaterial = material;
        torch.AddComponent<scrShaderFlipbookParameters>().With("randomDelay", new Vector2(1, 1));
        torch.SetActive(true);
        var block = new MaterialPropertyBlock();

        // At 0.9 s the delay holds _TimeVar at 0. At 2.5 s it reads about 1.5, the time played
        // since the delay ended. At 3.1 s, after the 2 s cycle has run out, it is back to 0.
        Engine.Run(0.9f);
        renderer.GetPropertyBlock(block);
        Assert.Equal(0f, block.GetFloat("_TimeVar"));

        Engine.Run(1.6f);
        renderer.GetPropertyBlock(block);
        Assert.InRange(block.GetFloat("_TimeVar"), 1.45f, 1.6f);

        Engine.Run(0.6f);
        renderer.GetPropertyBlock(block);
        Assert.Equal(0f, block.GetFloat("_TimeVar"));
    }

    [Fact]
    public void ThroneParametersWriteTheZRangeIntoEverySpriteBelow()
    {
        GameObject throne = Scenes.Asleep("Throne");
        // minZ and maxZ reach both the child and the grandchild sprite, so the search goes past
        // direct children.
        throne.AddComponent<scrThroneParameters>().With("minZ", 1f).With("maxZ", 4f);
        var seat = new GameObject("Seat");
        seat.transform.SetParent(throne.transform);
        var back = new GameObject("Back");
        back.transform.SetParent(seat.transform);
        SpriteRenderer[] sprites = { seat.AddComponent<SpriteRenderer>(), back.AddComponent<SpriteRenderer>() };
        throne.SetActive(true);

        Engine.Step();

        foreach (SpriteRenderer sprite in sprites)
        {
            var block = new MaterialPropertyBlock();
            sprite.GetPropertyBlock(block);
            Assert.Equal(1f, block.GetFloat("_MinZ"));
            Assert.Equal(4f, block.GetFloat("_MaxZ"));
        }
    }

    [Fact]
    public void ArrowMaskUpdaterPublishesItsSlotUntilTheMaskFadesOut()
    {
        var arrow = new GameObject("Arrow") { transform = { position = new Vector3(3, 4) } };
        var updater = arrow.AddComponent<scrMaterialArrowMaskUpdater>();

        // The lone updater lands in slot 1, so its position appears in arrowPos1 after two steps.
        Engine.Step();
        Engine.Step();
        Assert.Equal(new Vector3(3, 4), scrMaterialArrowMask.arrowPos1);

        // StartMaskLerp(1, 0.5) moves maskState1 so that it sits between 0.1 and 0.9 at 0.2 s. By
        // 0.6 s, arrowPos1.x is negative infinity and the arrow object has been destroyed, which
        // Unity's == null reports.
        updater.StartMaskLerp(1f, 0.5f);
        Engine.Run(0.2f);
        Assert.InRange(scrMaterialArrowMask.maskState1, 0.1f, 0.9f);
        Engine.Run(0.4f);
        Assert.True(float.IsNegativeInfinity(scrMaterialArrowMask.arrowPos1.x));
        Assert.True(arrow == null);
    }

    [Fact]
    public void TrueVisionWritesTheMasksIntoEachMaterialOfASpriteShape()
    {
        new GameObject("Camera") { transform = { position = new Vector3(0, 0, -10) } }.AddComponent<Camera>();
        GameObject ground = Scenes.Asleep("Ground");
        var shape = ground.AddComponent<SpriteShapeRenderer>();
        // The SpriteShapeRenderer holds two materials, and each material index gets its own block.
        // Each block holds the static maskPosition1, the per-object override for the second mask,
        // and a mask size of 0.02.
        shape.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
        ground.AddComponent<scrMaterialArrowTrueVision>().With("overrideArrow2", true).With("maskPosition2Override", new Vector3(1, 1));
        ground.SetActive(true);
        scrMaterialArrowTrueVision.maskPosition1 = new Vector3(5, 3);

        Engine.Step();
        Engine.Step();

        for (int i = 0; i < 2; i++)
        {
            var block = new MaterialPropertyBlock();
            shape.GetPropertyBlock(block, i);
            Assert.Equal(new Vector4(5, 3, 0, 0), block.GetVector("_maskPos"));
            Assert.Equal(new Vector4(1, 1, 0, 0), block.GetVector("_maskPos2"));
            Assert.Equal(0.02f, block.GetFloat("_TrueVisionMaskSize"));
        }
    }

    [Fact]
    public void MaskFollowWritesTheKingsPosition()
    {
        // World.InLevel supplies the king, and his transform position is the value expected in
        // _KingPos.
        World.InLevel();
        GameObject fog = Scenes.Asleep("Fog", 2, 1);
        var renderer = fog.AddComponent<SpriteRenderer>();
        fog.AddComponent<scrMaterialMaskFollow>().With("paramName", "_KingPos");
        fog.SetActive(true);

        Engine.Step();

        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Assert.Equal((Vector4)KingVariables._theKing.transform.position, block.GetVector("_KingPos"));
    }

    [Fact]
    public void DarkMaskFollowsTheKingOnlyWhileHeIsImmuneToDark()
    {
        World.InLevel();
        GameObject dark = Scenes.Asleep("Darkness", 2, 1);
        var renderer = dark.AddComponent<SpriteRenderer>();
        dark.AddComponent<scrMaterialDarkMaskFollow>().With("paramName", "_KingPos");
        dark.SetActive(true);
        var block = new MaterialPropertyBlock();

        // Before ImmuneToDark is set, the block holds the default zero vector. One step after it
        // is set, it holds the king's position.
        Engine.Step();
        renderer.GetPropertyBlock(block);
        Assert.Equal(default(Vector4), block.GetVector("_KingPos"));

        KingVariables._health.ImmuneToDark = true;
        Engine.Step();
        renderer.GetPropertyBlock(block);
        Assert.Equal((Vector4)KingVariables._theKing.transform.position, block.GetVector("_KingPos"));
    }

    [Fact]
    public void ParameterArrayFeedsItsRendererAndTheUiMask()
    {
        World.InLevel();
        GameObject lamp = Scenes.Asleep("Lamp");
        var renderer = lamp.AddComponent<SpriteRenderer>();
        var script = lamp.AddComponent<scrMaterialSetParameterArray>();
        Type type = script.GetType();
        script.With("startparameters", Parameters(type, "StartParameter",
            Parameter(type, "StartParameter", ("type", Kind(type, "Float")), ("paramName", "_Seed"), ("randomSeed", new Vector2(5, 5)))));
        script.With("updateparameters", Parameters(type, "UpdateParameter",
            Parameter(type, "UpdateParameter", ("floatParamName", ""), ("positionParamName", "_Target"), ("rotationParamName", ""),
                ("scaleParamName", ""), ("lossyScaleParamName", ""), ("transform", KingVariables._theKing.transform))));
        lamp.SetActive(true);
        GameObject overlay = Scenes.Asleep("Overlay");
        var image = overlay.AddComponent<Image>();
        image.material = new Material(new Shader("UI/Mask"));
        // This second component has uiMask set and no parameters. It writes the king's x and y,
        // with z and w 0, into the Image's material instead of a property block.
        overlay.AddComponent<scrMaterialSetParameterArray>().With("uiMask", true);
        overlay.SetActive(true);

        Engine.Step();

        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Vector3 king = KingVariables._theKing.transform.position;
        Assert.Equal(5f, block.GetFloat("_Seed"));
        Assert.Equal((Vector4)king, block.GetVector("_Target"));
        Assert.Equal(new Vector4(king.x, king.y, 0, 0), image.material.GetVector("_MaskPos"));
    }

    /// <summary>
    /// Parses a name into the VariableType enum nested in the private StartParameter type, giving a
    /// boxed value that the reflective field setter can assign.
    /// </summary>
    private static object Kind(Type owner, string name) =>
        Enum.Parse(owner.GetNestedType("StartParameter", System.Reflection.BindingFlags.NonPublic).GetNestedType("VariableType"), name);

    /// <summary>
    /// Creates an instance of the named non-public nested type and sets each listed field through
    /// With, so the test can build parameters it cannot name at compile time.
    /// </summary>
    private static object Parameter(Type owner, string nested, params (string field, object value)[] fields)
    {
        object parameter = Activator.CreateInstance(owner.GetNestedType(nested, System.Reflection.BindingFlags.NonPublic));
        foreach (var (field, value) in fields) parameter.With(field, value);
        return parameter;
    }

    /// <summary>
    /// Copies the built items into an array typed as the nested parameter type, because a plain
    /// object[] could not be stored in the component's array field. Array.Copy needs every item to
    /// be of that type.
    /// </summary>
    private static Array Parameters(Type owner, string nested, params object[] items)
    {
        Array array = Array.CreateInstance(owner.GetNestedType(nested, System.Reflection.BindingFlags.NonPublic), items.Length);
        Array.Copy(items, array, items.Length);
        return array;
    }
}
