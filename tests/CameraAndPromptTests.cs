/*
 * Tests the camera-target timeline track, the camera impulse feedback, controller-dependent button
 * prompts, control-label localization, mouse aiming and the bow's aim audio ducking by building
 * small scenes in code. Time moves only through Engine.Run and Engine.Step, and each assert sits
 * just before or just after a moment the setup defines, such as a clip start, a fuse or a clip
 * length. Most objects are configured while inactive and activated last, so their components start
 * with the wiring the test gave them. Prompts builds one reusable prompt scene and returns a
 * check, which the prompt test calls after each controller change.
 */
using System;
using System.Linq;
using Cinemachine;
using Com.LuisPedroFonseca.ProCamera2D;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.FeedbacksForThirdParty;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class CameraAndPromptTests : EngineTest
{
    /// <summary>
    /// Static so that every Prompts call hands out the same three instances, letting Assert.Same
    /// compare the text's final sprite asset against them.
    /// </summary>
    private static readonly TMP_SpriteAsset[] Sheets = { new TMP_SpriteAsset(), new TMP_SpriteAsset(), new TMP_SpriteAsset() };

    [Fact]
    public void ACameraTargetTrackAddsItsTargetPastTheClipStartAndRemovesItPastTheNext()
    {
        World.InLevel();
        // The camera goes on the object named Main Camera, which the test expects to already exist
        // in the level.
        ProCamera2D camera = GameObject.Find("Main Camera").AddComponent<ProCamera2D>();
        Transform gate = new GameObject("Gate").transform;
        var timeline = new TimelineAsset();
        var track = timeline.CreateTrack<PC2DAddOrRemoveCameraTargetTrack>("Camera targets");
        // Clip adds a clip to the one camera-target track at the given start, with the given
        // action, and binds its target by the exposed name Gate.
        TimelineClip Clip(double start, PC2DAddOrRemoveCameraTarget action)
        {
            TimelineClip clip = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>();
            clip.start = start;
            var asset = (PC2DAddOrRemoveCameraTargetClip)clip.asset;
            asset.template.action = action;
            asset.cameraTarget.exposedName = "Gate";
            return clip;
        }
        // Add starts at 2 s and Remove at 3 s, so the gate should be a target only between them.
        TimelineClip add = Clip(2, PC2DAddOrRemoveCameraTarget.Add);
        Clip(3, PC2DAddOrRemoveCameraTarget.Remove);
        var director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        // This binds the exposed name Gate, used by both clips, to the gate transform.
        director.SetReferenceValue("Gate", gate);

        director.Play();
        // The display name is expected to follow the chosen action.
        Assert.Equal("Add Camera Target", add.displayName);
        // At 1.9 s the add clip has not begun; at 2.1 s the gate is a target; at 3.1 s, past the
        // remove clip at 3 s, it is gone.
        Engine.Run(1.9f);
        Assert.DoesNotContain(gate, camera.Targets);
        Engine.Run(0.2f);
        Assert.Contains(gate, camera.Targets);
        Engine.Run(1f);
        Assert.DoesNotContain(gate, camera.Targets);
    }

    [Fact]
    public void TheImpulseFeedbackRaisesItsImpulseWhenItsFeedbacksPlay()
    {
        // The quake sits at (3, 4), which the raised impulse is expected to report as its
        // position.
        GameObject quake = Scenes.Asleep("Quake", 3, 4);
        var feedbacks = quake.AddComponent<MMFeedbacks>();
        var impulse = quake.AddComponent<MMFeedbackCinemachineImpulse>();
        impulse.m_ImpulseDefinition = new CinemachineImpulseDefinition();
        impulse.Velocity = new Vector3(0, -2);
        feedbacks.Feedbacks.Add(impulse);
        quake.SetActive(true);

        feedbacks.PlayFeedbacks();

        // The last event the manager holds is the one this play raised; its position should match
        // the object and its velocity the feedback's.
        CinemachineImpulseManager.ImpulseEvent raised = CinemachineImpulseManager.Instance.Events.Last();
        Assert.Equal((new Vector3(3, 4), new Vector3(0, -2)), (raised.m_Position, raised.Velocity));
    }

    /// <summary>A legend, a button prompt and a text, each with keyboard, PlayStation and Xbox icons;
    /// the check steps a frame and tells that all three show one family's (0, 1, 2).</summary>
    private static Action<int> Prompts()
    {
        GameObject hud = Scenes.Asleep("Prompts");
        // Icons are made in keyboard, PlayStation, Xbox order as children of the hud, so indexes
        // 0, 1 and 2 line up with the family the check takes.
        GameObject[] Icons() => new[] { "Keyboard", "PlayStation", "Xbox" }.Select(name =>
        {
            var icon = new GameObject(name);
            icon.transform.SetParent(hud.transform, false);
            return icon;
        }).ToArray();
        GameObject[] legend = Icons(), prompt = Icons();
        // The Switch list is left empty, so only three families are in play.
        var legendScript = hud.AddComponent<LegendScript>();
        (legendScript.keyboardSpriteList, legendScript.playstationSpriteList, legendScript.xboxSpriteList, legendScript.switchSpriteList) =
            (new[] { legend[0] }, new[] { legend[1] }, new[] { legend[2] }, new GameObject[0]);
        var promptScript = hud.AddComponent<PrompButtonIconChange>();
        (promptScript.keyboardSpriteList, promptScript.playstationSpriteList, promptScript.xboxSpriteList) =
            (new[] { prompt[0] }, new[] { prompt[1] }, new[] { prompt[2] });
        // The changer shares the hud with the text and is expected to set that text's sprite
        // asset.
        var text = hud.AddComponent<TextMeshProUGUI>();
        var icons = hud.AddComponent<TMP_ChangeIcon>();
        (icons.keyboardSheet, icons.playstationSheet, icons.xboxSheet) = (Sheets[0], Sheets[1], Sheets[2]);
        hud.SetActive(true);
        return family =>
        {
            Engine.Step();
            // Legend and prompt icon i must both be active exactly when i is the family.
            for (int i = 0; i < 3; i++) Assert.Equal((i == family, i == family), (legend[i].activeSelf, prompt[i].activeSelf));
            Assert.Same(Sheets[family], text.spriteAsset);
        };
    }

    [Fact]
    public void ThePromptsFollowTheLastActiveControllerOrTheForcedOne()
    {
        Scenes.Start();
        Action<int> shows = Prompts();
        try
        {
            shows(0);
            // A DualSense joystick as last active controller should give family 1, an Xbox One pad
            // family 2.
            ReInput.controllers.SetLastActiveController(ControllerType.Joystick, "Sony DualSense");
            shows(1);
            ReInput.controllers.SetLastActiveController(ControllerType.Joystick, "Xbox One Controller");
            shows(2);
            // The setting is read as the prompts start.
            GameManager.Instance.forcePlaystation = true;
            // The forced setting overrides the Xbox pad still last active, so a fresh set of
            // prompts must show family 1.
            Prompts()(1);
        }
        finally
        {
            // Keyboard is restored as the last active controller even if an assertion fails, so
            // other tests do not start on a pad.
            ReInput.controllers.SetLastActiveController(ControllerType.Keyboard, "Keyboard");
        }
    }

    [Fact]
    public void AControlLabelIsLocalizedOnceItsTextIsSetAndAgainWhenReEnabled()
    {
        // The CSV has a single key, Controls.Jump, whose Standard text is Saltar.
        new GameObject("Localization").AddComponent<Localization>()
            .With("localizationFile", new TextAsset("Key,Description,Standard\nControls.Jump,,Saltar\n"));
        GameObject label = Scenes.Asleep("Jump label");
        var text = label.AddComponent<TextMeshProUGUI>();
        // Label is not a key, so after 0.1 s the text is still Label.
        text.text = "Label";
        label.AddComponent<TMProControls>();
        label.SetActive(true);
        Engine.Run(0.1f);
        Assert.Equal("Label", text.text);

        // Setting the key as text is enough: within 0.1 s it reads Saltar, and switching the
        // object off and on keeps Saltar.
        text.text = "Jump";
        Engine.Run(0.1f);
        Assert.Equal("Saltar", text.text);
        label.SetActive(false);
        label.SetActive(true);
        Engine.Run(0.1f);
        Assert.Equal("Saltar", text.text);
    }

    [Fact]
    public void TheAimReticleMovesWithTheMouseInsideItsCircle()
    {
        GameObject hud = Scenes.Asleep("Mouse aim");
        // Zone makes a square rect of the given side under the hud.
        RectTransform Zone(string name, float size)
        {
            var zone = new GameObject(name).AddComponent<RectTransform>();
            zone.SetParent(hud.transform, false);
            zone.sizeDelta = new Vector2(size, size);
            return zone;
        }
        RectTransform pointer = Zone("Pointer", 10);
        // The dead zone is 40 wide and the aim zone 200 wide; the pointer rect doubles as the
        // animated pointer.
        MouseAimingHUD aim = hud.AddComponent<MouseAimingHUD>().With("deadZone", Zone("Dead zone", 40))
            .With("aimingZone", Zone("Aim zone", 200)).With("pointer", pointer).With("animPointer", pointer.gameObject.AddComponent<Animator>());
        hud.SetActive(true);
        Engine.Step();
        Mouse mouse = ReInput.players.GetPlayer(0).controllers.Mouse;

        aim.TurnOn();
        // A move of (120, 160), length 200, is expected to leave the pointer at (60, 80), length
        // 100 on the edge of the 200-wide zone, with aim direction (0.6, 0.8), that offset
        // normalised.
        mouse.Move(new Vector2(120, 160));
        Engine.Step();
        // Rounding to three decimals absorbs float error before the tuple compare.
        Assert.Equal((60f, 80f), (MathF.Round(pointer.anchoredPosition.x, 3), MathF.Round(pointer.anchoredPosition.y, 3)));
        Assert.Equal((0.6f, 0.8f), (MathF.Round(aim.AimDirection.x, 3), MathF.Round(aim.AimDirection.y, 3)));
        Assert.True(KingVariables.mouseAiming);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        // A further move of (-55, -70) brings the pointer near (5, 10), inside the 40-wide dead
        // zone, where the aim direction is expected to be zero.
        mouse.Move(new Vector2(-55, -70));
        Engine.Step();
        Assert.Equal(Vector2.zero, aim.AimDirection);

        // Turning off clears the mouse-aiming flag and locks rather than confines the cursor.
        aim.TurnOff();
        Assert.False(KingVariables.mouseAiming);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void AimingTheBowPlaysItsFeedbackAndDucksTheSoundUntilCancelled()
    {
        World.InLevel();
        GameObject audio = Scenes.Asleep("Audio");
        AudioSource ambient = audio.AddComponent<AudioSource>();
        AudioManager sound = audio.AddComponent<AudioManager>().With("ambientSource", ambient);
        audio.SetActive(true);
        var chimeClip = new AudioClip { length = 0.2f };
        // The chime plays at volume 0.5 and is kept for the volume checks later.
        int chime = sound.PlayClip(AudioManager.AudioType.Sfx, chimeClip, true, true, true, true, true, 0.5f, 1f, 0f, -1f, -1f, false);
        // A clip played once at pitch 2 ends, and is removed, after half its length.
        int blip = sound.PlayClip(AudioManager.AudioType.Sfx, new AudioClip { length = 0.3f }, false, true, true, true, false, 1f, 2f, 0f, -1f, -1f, true);
        // Clips are looked up by the ids PlayClip returned.
        Assert.Equal((chimeClip, 2f), (sound.GetClip(chime).clip, sound.GetClip(blip).pitch));
        GameObject bowObject = Scenes.Asleep("Bow");
        bowObject.transform.SetParent(KingVariables._theKing.transform, false);
        var aimFeedback = bowObject.AddComponent<MMFeedbacks>();
        Bow bow = bowObject.AddComponent<Bow>().With("aimFeedback", aimFeedback);
        bowObject.SetActive(true);
        Engine.Step();

        // Starting the aim twice must still play the feedback only once.
        bow.StartAim(false);
        bow.StartAim(false);
        // After 0.2 s the blip, 0.3 s long at pitch 2 and so 0.15 s, is gone, and ambient at 0.2
        // and chime at 0.1 are each a fifth of their 1 and 0.5.
        Engine.Run(0.2f);
        Assert.Equal(1, aimFeedback.PlayCount);
        Assert.Null(sound.GetClip(blip));
        Assert.Equal(0.2f, ambient.volume, 3);
        Assert.Equal(0.1f, sound.GetClip(chime).volume, 3);

        // Cancelling stops the feedback at once, and within 1 s both volumes return to 1 and 0.5.
        bow.CancelAim(false);
        Assert.False(aimFeedback.IsPlaying);
        Engine.Run(1f);
        Assert.Equal(1f, ambient.volume, 3);
        Assert.Equal(0.5f, sound.GetClip(chime).volume, 3);
    }
}
