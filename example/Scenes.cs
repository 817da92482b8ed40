/*
 * Builds the game's scenes in code: Start hooks SceneManager.sceneLoaded so that each load first
 * adds the persistent managers, then the credits, a level or the title menu, chosen by the scene's
 * name. The builders share one pattern. Asleep makes an inactive object, its components get their
 * fields through With, and only then is the object activated, so every component wakes with its
 * data in place. With finds a field by name by walking up the runtime type's base classes by
 * reflection. LevelScene calls King and QuestLog and builds a second, in-game copy of MainMenu;
 * King's dark matter parts use the pebble and coin prefab builders.
 */
using System;
using System.IO;
using System.Reflection;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using Scripts.Controller;
using Scripts.Controller.AchievementControllers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the game's scenes hold, built as Unity would load them (the host's part): each scene holds
/// the persistent managers, whose copies after the first are discarded as they wake; the menu scene
/// holds the title menu, and a level holds the King on a platform with the level's managers. A
/// component's serialized fields are set by name while its object is still inactive, and the object
/// wakes when it is activated.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These names drive the sceneLoaded handler: Menu builds the title menu, Credits the end
    /// statistics, and any other name, Level included, a level. Level is also the new-game scene
    /// and the scene of every throne.
    /// </summary>
    public const string Menu = "MainMenuV2";
    public const string Level = "EntranceForge";
    public const string Credits = "FinalCredits";

    /// <summary>
    /// One asset instance, handed to every PipelinesManager built on each load as its
    /// defaultPipeline.
    /// </summary>
    public static readonly UnityEngine.Rendering.RenderPipelineAsset DefaultPipeline = new UnityEngine.Rendering.RenderPipelineAsset();

    /// <summary>
    /// Reads SceneConfigs.csv from the program's base directory and makes a new TextAsset on every
    /// access, so Managers rereads it on each scene load; a missing file makes File.ReadAllText
    /// throw.
    /// </summary>
    public static TextAsset SceneConfigs => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SceneConfigs.csv")));

    /// <summary>Builds each scene as it loads, then loads the menu scene.</summary>
    public static void Start()
    {
        // Subscribed before the first LoadScene so that the menu scene itself is built by the
        // handler; the handler stays subscribed and runs again for every later load.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // The managers come first on every load, so the credits, the level and the menu are
            // built with them already awake.
            Managers();
            if (scene.name == Credits)
            {
                // The credits scene gets the managers and the statistics only; the return skips
                // the level builder.
                EndGame();
                return;
            }
            // Any name other than Menu and Credits counts as a level, so an unknown scene name
            // still gets a King, a HUD and a camera.
            if (scene.name != Menu)
            {
                LevelScene();
                return;
            }
            // MainMenu returns the controller of an inactive object; activating it here wakes the
            // menu's components after all their fields are set. The three objects below are
            // created active and wake as they get their components.
            MainMenu().gameObject.SetActive(true);
            new GameObject("Localization").AddComponent<Fungus.Localization>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("LevelManager").AddComponent<LevelManager>();
        };
        // Unity applies LoadScene on a later frame, so the handler above has not run yet when this
        // returns; one engine step follows for the load to take place.
        SceneManager.LoadScene(Menu);
        Engine.Step();
    }

    /// <summary>The persistent managers: GameManager with ResetKingSkills, PipelinesManager,
    /// SoundManager, AchievementController, MobsCollectionController and ProgressController on its
    /// object, QuestManager, Rewired's input manager and the SteamManager.</summary>
    public static GameManager Managers()
    {
        // Kept inactive so that GameManager wakes only at SetActive below, with sceneConfigFile,
        // the thrones and the thumbnails already assigned.
        GameObject managers = Asleep("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>().With("sceneConfigFile", SceneConfigs);
        // Seven thrones, all in the Level scene, each with the entry point index of its position:
        // thrones[3] has entryPointIndex 3.
        gameManager.thrones = new KingThrone[7];
        for (int i = 0; i < gameManager.thrones.Length; i++)
            gameManager.thrones[i] = new KingThrone { sceneName = Level, entryPointIndex = i };
        // One 4 by 4 thumbnail for each of the five save slots, the same count as the file slots
        // MainMenu builds.
        gameManager.save1Thumbnail = new Texture2D(4, 4) { name = "Save1Thumbnail" };
        gameManager.save2Thumbnail = new Texture2D(4, 4) { name = "Save2Thumbnail" };
        gameManager.save3Thumbnail = new Texture2D(4, 4) { name = "Save3Thumbnail" };
        gameManager.save4Thumbnail = new Texture2D(4, 4) { name = "Save4Thumbnail" };
        gameManager.save5Thumbnail = new Texture2D(4, 4) { name = "Save5Thumbnail" };
        managers.AddComponent<ResetKingSkills>();
        managers.AddComponent<PipelinesManager>().With("defaultPipeline", DefaultPipeline);
        managers.AddComponent<SoundManager>();
        managers.AddComponent<AchievementController>();
        managers.AddComponent<Scripts.Controller.MobsCollectionControllers.MobsCollectionController>();
        managers.AddComponent<ProgressController>();
        // Activation wakes all the components added above at once; the three objects below are
        // active from creation, so each wakes as its component is added.
        managers.SetActive(true);
        new GameObject("QuestManager").AddComponent<QuestManager>();
        new GameObject("Rewired Input Manager").AddComponent<Rewired.InputManager>();
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // Returned for callers that want it; the sceneLoaded handler discards it.
        return gameManager;
    }

    /// <summary>The title menu, asleep: its canvases, the five file slots, the tooltips, the
    /// options' highlights, the controls mapper and the version text. In a level, the same menu
    /// serves the in-game options.</summary>
    public static MainMenuController MainMenu(bool inGame = false)
    {
        // Left inactive; the caller decides when it wakes: the menu scene's handler activates the
        // title menu, while LevelScene never activates its in-game copy.
        GameObject menu = Asleep("Main menu");
        MainMenuController controller = menu.AddComponent<MainMenuController>();
        // Each animator gets a child of its own named after its role, so the names below are also
        // the children's names.
        Animator NewAnimator(string name) => Child(menu, name).AddComponent<Animator>();
        controller._animator = NewAnimator("Fade");
        controller.startButton = NewAnimator("Start");
        controller.optionsButton = NewAnimator("Options");
        controller.quitButton = NewAnimator("Quit");
        controller.logoAnimator = NewAnimator("Logo");
        controller.logoReflectionAnimator = NewAnimator("Logo reflection");
        controller.animationMenuAnimator = NewAnimator("Menu animation");
        controller.languageMenuCanvas = NewAnimator("Language menu");
        controller.menuCanvas = NewAnimator("Menu");
        controller.fileMenuCanvas = NewAnimator("File menu");
        controller.optionsMenuCanvas = NewAnimator("Options menu");
        controller.soundMenuCanvas = NewAnimator("Sound menu");
        controller.graphicMenuCanvas = NewAnimator("Graphic menu");
        controller.gameSettingsMenuCanvas = NewAnimator("Game settings menu");
        controller.tooltipDelete = Hidden(menu, "Delete tooltip");
        controller.tooltipStart = Hidden(menu, "Start tooltip");
        controller.tooltipDifficulty = Hidden(menu, "Difficulty tooltip");
        controller.fileLegend = Hidden(menu, "File legend");
        controller.controlMapper = Child(menu, "Control mapper").AddComponent<Rewired.UI.ControlMapper.ControlMapper>();
        // Eight LanguageData entries, each a new instance with default values.
        controller.languageControlsList = new Rewired.UI.ControlMapper.LanguageData[8];
        for (int i = 0; i < 8; i++) controller.languageControlsList[i] = new Rewired.UI.ControlMapper.LanguageData();
        // A new game loads Level, which the sceneLoaded handler builds as a level.
        controller.newGameSceneName = Level;
        // True only for the copy LevelScene builds; the title menu keeps the default false.
        controller.inGameMenu = inGame;
        controller.inGameContinue = Child(menu, "Continue");
        controller.inGameOptions = Child(menu, "Options");
        controller.inGameDifficulty = Child(menu, "Difficulty");
        controller.inGameExit = Child(menu, "Exit");

        // Five file slots numbered 1 to 5 in fileNumber and in the child names, while the arrays
        // count 0 to 4: slot 2 is File 2, files[1] and FileSelectables[1].
        var files = new Animator[5];
        controller.FileSelectables = new Selectable[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject file = Child(menu, "File " + (i + 1));
            files[i] = file.AddComponent<Animator>();
            // Each file controller gets its own Saved game and Empty slot children, assigned by
            // field name through With.
            file.AddComponent<MainMenuFileController>().With("fileNumber", i + 1)
                .With("savedGameInfo", Child(file, "Saved game")).With("emptySlotInfo", Child(file, "Empty slot"));
            controller.FileSelectables[i] = Child(file, "Button").AddComponent<Selectable>();
        }
        FileAnimatorController fileAnimators = menu.AddComponent<FileAnimatorController>();
        // Field names are built from the slot number: i = 0 sets file1Anim and i = 4 sets
        // file5Anim; a misspelt name makes Field throw MissingFieldException.
        for (int i = 0; i < 5; i++) fileAnimators.With("file" + (i + 1) + "Anim", files[i]);

        // Each fog array holds a single named 4 by 4 texture; With assigns the whole array.
        Texture2D Fog(string name) => new Texture2D(4, 4) { name = name };
        controller.With("referenceFogTexture", new[] { Fog("FogReference") });
        // Slots count 1 to 5 here, giving save1FogTextures through save5FogTextures.
        for (int slot = 1; slot <= 5; slot++) controller.With($"save{slot}FogTextures", new[] { Fog($"Save{slot}Fog") });

        HighlightOptionsController highlights = menu.AddComponent<HighlightOptionsController>();
        // Buttons fills the out label array to the same length as the buttons it returns: Base 4,
        // Game settings 2, Graphics 2, Sound 4.
        highlights.baseMenuBTNs = Buttons(menu, "Base", 4, out highlights.baseMenuTMPs);
        highlights.gameSettingsMenuBTNs = Buttons(menu, "Game settings", 2, out highlights.gameSettingsMenuTMPs);
        highlights.graphicMenuBTNs = Buttons(menu, "Graphics", 2, out highlights.graphicMenuTMPs);
        highlights.soundMenuBTNs = Buttons(menu, "Sound", 4, out highlights.soundMenuTMPs);
        menu.AddComponent<GraphicOptionsController>()._renderScaleNumber = Child(menu, "Render scale").AddComponent<TextMeshPro>();
        menu.AddComponent<VersionUI>().With("versionText", Child(menu, "Version").AddComponent<TextMeshPro>());
        return controller;
    }

    /// <summary>A level: the King on a platform, the level and GUI managers, a camera with its
    /// shake and its view (MainCameraUtilities), the inventory's input, the HUD, the in-game options
    /// menu (asleep until opened).</summary>
    public static GameObject LevelScene()
    {
        // A 40 by 1 collider centred half a unit below the origin, so its top surface lies at y =
        // 0.
        var platform = new GameObject("Platform") { layer = LayerMask.NameToLayer("Platforms") };
        platform.transform.position = new Vector3(0, -0.5f);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);

        // The King is activated before the level object, so he has woken by the time LevelManager
        // wakes with him in SceneCharacters.
        GameObject king = King();
        king.SetActive(true);

        // The level object stays inactive until SceneCharacters and the GUI's pause and map
        // screens are set, so LevelManager and GUIManager wake with them in place.
        GameObject level = Asleep("LevelManager");
        level.AddComponent<LevelManager>().SceneCharacters.Add(king.GetComponent<Character>());
        GUIManager gui = level.AddComponent<GUIManager>();
        gui.PauseScreen = QuestLog();
        gui.MapScreen = Asleep("Map screen");
        level.SetActive(true);
        new GameObject("Checkpoint").AddComponent<CheckPoint>();

        // The MainCamera tag is what Camera.main looks up; at z = -10 the camera sits in front of
        // the scene's objects at z = 0.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCameraUtilities>();
        camera.AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake>();
        new GameObject("Inventory").AddComponent<InventoryInputManager>();

        // One Animator is shared by DarkMatterHUD, HealingAbilityHUD and SkillsHUD, which each get
        // this same instance in their animator field.
        GameObject hud = Asleep("HUD");
        Animator hudAnimator = hud.AddComponent<Animator>();
        hud.AddComponent<DarkMatterHUD>().With("animator", hudAnimator);
        hud.AddComponent<HealingAbilityHUD>().With("animator", hudAnimator);
        hud.AddComponent<SecretsHUD>().With("secretsCounterText", Child(hud, "Secrets").AddComponent<TextMeshProUGUI>());
        hud.AddComponent<SkillsHUD>().With("animator", hudAnimator)
            .With("skillImage", Child(hud, "Dark shield").AddComponent<Image>())
            .With("cooldownImage", Child(hud, "Dark shield cooldown").AddComponent<Image>())
            .With("normalColor", new Color(1, 1, 1)).With("parryColor", new Color(1, 0, 0));
        // Three potion animators on children Potion 0 to Potion 2, handed over as one array.
        var potions = new Animator[3];
        for (int i = 0; i < potions.Length; i++) potions[i] = Child(hud, "Potion " + i).AddComponent<Animator>();
        hud.AddComponent<PotionHUDScript>().With("potionAnimatorList", potions);
        GameObject itemPanel = Child(hud, "Item obtained");
        itemPanel.AddComponent<Animator>();
        hud.AddComponent<ItemObtainedInfoText>().With("textTMP", Child(itemPanel, "Text").AddComponent<TextMeshProUGUI>())
            .With("timeBetweenLetters", 0.02f).With("timeBeforeShowingText", 0.1f).With("timeAfterTextShows", 1f);
        hud.AddComponent<QuestInfoText>().With("noticeText", Child(hud, "Quest notice").AddComponent<TextMeshProUGUI>());
        hud.SetActive(true);
        // The in-game menu's return value is dropped and its object stays inactive here.
        MainMenu(true);
        // Each level load adds its own EventSystem, as the menu load does.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return king;
    }

    /// <summary>The King, asleep: his parts are set up, and he wakes when activated.</summary>
    public static GameObject King()
    {
        // At (0, 1) the 1 by 2 collider spans y 0 to 2, so his feet meet the platform's top at y =
        // 0.
        GameObject king = Asleep("The King", 0, 1);
        king.tag = "Player";
        king.layer = LayerMask.NameToLayer("Player");
        king.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        // Kinematic: Unity's physics applies no forces or gravity to this body.
        king.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        king.AddComponent<Animator>();
        king.AddComponent<Character>().CharacterType = Character.CharacterTypes.Player;
        king.AddComponent<Health>().DestroyOnDeath = false;
        king.AddComponent<CorgiController>();
        king.AddComponent<KingControllUtils>();
        king.AddComponent<SkillController>();
        king.AddComponent<BowController>();
        king.AddComponent<HealthController>();
        king.AddComponent<CharacterSoul>();
        king.AddComponent<CharacterPause>();
        king.AddComponent<CharacterHorizontalMovement>();
        king.AddComponent<CharacterJump>();
        king.AddComponent<CharacterGravity>();
        // Wall jump and wall clinging are present but start with AbilityPermitted false.
        king.AddComponent<CharacterWalljump>().AbilityPermitted = false;
        king.AddComponent<CharacterWallClinging>().AbilityPermitted = false;
        Child(king, "FBPowerUp").AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        // PebblePrefab runs again for the spawner below, building its collider and item a second
        // time.
        Child(king, "Dark matter").AddComponent<DarkMatterController>().With("pebblePrefab", PebblePrefab());
        king.AddComponent<CharacterMagnetItems>().With("magnetCoins", true).With("magnetCoinsDelay", 0.5f);

        GameObject particles = Child(king, "Healing particles");
        // Values must match each field's type exactly, since FieldInfo.SetValue does not convert:
        // floats carry f and counts are ints.
        king.AddComponent<CharacterHealing>()
            .With("maxHealingResource", 100f).With("maxHealingLoads", 3).With("healingAmount", 3)
            .With("castTime", 0.5f).With("healingTime", 0.2f).With("coolDown", 1f).With("pickShardsCooldown", 0.5f)
            .With("fallTimeInterval", 0.5f).With("bloodFallAmount", 2f)
            .With("_animatorHealingParticles", particles.AddComponent<Animator>())
            .With("blood1Particles", particles.AddComponent<ParticleSystem>())
            .With("blood2Particles", particles.AddComponent<ParticleSystem>());

        // Four pebble points and two coin points; Points spaces them along x.
        GameObject spawner = Child(king, "Dark matter spawner");
        spawner.AddComponent<DarkMatterSpawner>()
            .With("spawnPoints", Points(spawner, "Pebble point", 4))
            .With("coinSpawnPoints", Points(spawner, "Coin point", 2))
            .With("darkMatterPrefab", PebblePrefab())
            .With("coinItemPrefab", CoinPrefab());
        return king;
    }

    /// <summary>The pause screen, asleep, with the quest log: its list of quests and the
    /// description of the one selected.</summary>
    public static GameObject QuestLog()
    {
        // The pause screen is handed to GUIManager as its PauseScreen and is not activated here.
        GameObject screen = Asleep("Pause screen");
        // AddComponent<RectTransform> replaces the child's Transform; the pivot (0, 1) puts the
        // rect's origin at its top-left corner.
        RectTransform Rect(GameObject parent, string name, float width, float height)
        {
            var rect = Child(parent, name).AddComponent<RectTransform>();
            rect.pivot = new Vector2(0, 1);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }
        RectTransform viewport = Rect(screen, "List viewport", 400, 300);
        RectTransform descriptionViewport = Rect(screen, "Description viewport", 400, 300);
        // The description rect is 600 tall in a 300-tall viewport, and the list content below is
        // 1800 tall in another 300-tall viewport: 36 items of the 50-unit item height.
        var description = Rect(descriptionViewport.gameObject, "Description", 400, 600).gameObject.AddComponent<TextMeshProUGUI>();

        // The quest item template's icon and title are parented with worldPositionStays false, so
        // they sit at the item's position.
        GameObject item = Engine.NewPrefab("Quest item");
        var itemRect = item.AddComponent<RectTransform>();
        itemRect.pivot = new Vector2(0, 1);
        itemRect.sizeDelta = new Vector2(400, 50);
        item.AddComponent<Animator>();
        item.AddComponent<UnityEngine.UI.LayoutElement>();
        GameObject icon = Engine.NewPrefab("Icon");
        icon.AddComponent<Image>();
        icon.transform.SetParent(item.transform, false);
        GameObject title = Engine.NewPrefab("Title");
        title.AddComponent<TextMeshProUGUI>();
        title.transform.SetParent(item.transform, false);

        // QuestItem is added to the template here, and the component, not the object, is given as
        // itemPrefab.
        screen.AddComponent<QuestListMenuHUD>().With("itemPrefab", item.AddComponent<QuestItem>())
            .With("listViewport", viewport).With("listContent", Rect(viewport.gameObject, "List content", 400, 1800))
            .With("listScrollUpImage", Rect(screen, "List up", 10, 10)).With("listScrollDownImage", Rect(screen, "List down", 10, 10))
            .With("descriptionViewport", descriptionViewport).With("descriptionText", description)
            .With("descriptionScrollUpImage", Rect(screen, "Description up", 10, 10))
            .With("descriptionScrollDownImage", Rect(screen, "Description down", 10, 10));
        return screen;
    }

    /// <summary>The end of the game: its statistics.</summary>
    public static ProgressEndGame EndGame()
    {
        // Credits is activated only after all four text fields are set, so ProgressEndGame wakes
        // with them.
        GameObject credits = Asleep("Credits");
        TextMeshProUGUI Text(string name) => Child(credits, name).AddComponent<TextMeshProUGUI>();
        ProgressEndGame statistics = credits.AddComponent<ProgressEndGame>().With("deathsText", Text("Deaths"))
            .With("hitsRecievedText", Text("Hits")).With("playedTimeText", Text("Time")).With("progressPercentText", Text("Percent"));
        credits.SetActive(true);
        return statistics;
    }

    public static CoinItem CoinPrefab()
    {
        GameObject coin = Engine.NewPrefab("Coin");
        coin.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        // A gravity scale of 0 keeps the coin from falling under Rigidbody2D gravity.
        coin.AddComponent<Rigidbody2D>().gravityScale = 0f;
        return coin.AddComponent<CoinItem>().With("magnetMinDistance", 5f).With("magnetSpeed", 10f);
    }

    public static DarkMatterPebbleItem PebblePrefab()
    {
        GameObject pebble = Engine.NewPrefab("Dark matter pebble");
        pebble.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        return pebble.AddComponent<DarkMatterPebbleItem>().With("travelSpeed", 6f).With("rotationSpeed", 8000f);
    }

    public static GameObject Asleep(string name, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        // Deactivated before any component is added, so none on it wakes until the caller
        // activates the object; z stays 0.
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

    /// <summary>Sets a field by name, private ones too, as the scene's data would.</summary>
    public static T With<T>(this T target, string field, object value)
    {
        // Uses the runtime type, not T, so fields declared by a subclass are found even when the
        // caller holds a base type; the same target is returned so calls chain.
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    /// <summary>
    /// The cast fails when the field holds a value of another type.
    /// </summary>
    public static T Read<T>(this object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

    private static FieldInfo Field(Type type, string name)
    {
        // Each base class is asked for its own fields, since GetField does not return private
        // fields declared in a base class.
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        // Reaching the top of the chain without a match throws, so a misspelt field fails during
        // setup.
        throw new MissingFieldException(name);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // worldPositionStays false keeps the child's local position at zero, which puts it at its
        // parent's position.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static GameObject Hidden(GameObject parent, string name)
    {
        GameObject child = Child(parent, name);
        // Deactivated after parenting, so this child stays inactive when its parent is activated.
        child.SetActive(false);
        return child;
    }

    private static GameObject[] Buttons(GameObject parent, string menu, int count, out TextMeshPro[] labels)
    {
        // Buttons and labels share indices: labels[i] is the TextMeshPro on buttons[i], named for
        // example Sound button 3.
        var buttons = new GameObject[count];
        labels = new TextMeshPro[count];
        for (int i = 0; i < count; i++)
        {
            buttons[i] = Child(parent, $"{menu} button {i}");
            labels[i] = buttons[i].AddComponent<TextMeshPro>();
        }
        return buttons;
    }

    private static Transform[] Points(GameObject parent, string name, int count)
    {
        var points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Child(parent, name + " " + i).transform;
            // x = i * 2 - count: four points give x -4, -2, 0, 2 and two points give -2, 0, each 3
            // units above the parent.
            points[i].localPosition = new Vector3(i * 2 - count, 3);
        }
        return points;
    }
}
