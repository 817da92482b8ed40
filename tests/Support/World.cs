using System;
using System.IO;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using Scripts.Controller;
using Scripts.Controller.AchievementControllers;
using Scripts.Controller.ProgressControllers;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Builds the game's scenes as Unity would load them: each scene holds the persistent
/// managers (the copies after the first are discarded as they wake), and a level holds the King on
/// a platform with the level's managers.</summary>
public static class World
{
    public const string Menu = "MainMenuV2";
    public const string Level = "EntranceForge";

    public static readonly UnityEngine.Rendering.RenderPipelineAsset DefaultPipeline = new UnityEngine.Rendering.RenderPipelineAsset();

    public static TextAsset SceneConfigs => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SceneConfigs.csv")));

    /// <summary>Loads the menu scene, then the named level, building each as it loads; the game
    /// plays on the save slot given.</summary>
    public static void Start(int slot)
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Managers();
            if (scene.name != Menu) LevelScene();
        };
        SceneManager.LoadScene(Menu);
        Engine.Step();
        ESAsync.Initialize();
        ESAsync.SetCurrentSlot(slot);
        GameManager.Instance.ActualFileName = $"Save{slot}/SaveFile.es3";
    }

    /// <summary>The persistent managers: GameManager with ResetKingSkills, PipelinesManager,
    /// AchievementController and ProgressController on its object, and QuestManager.</summary>
    public static GameManager Managers()
    {
        GameObject managers = Scene.Asleep("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>().With("sceneConfigFile", SceneConfigs);
        gameManager.thrones = new[] { new KingThrone { sceneName = Level, entryPointIndex = 1 } };
        managers.AddComponent<ResetKingSkills>();
        managers.AddComponent<PipelinesManager>().With("defaultPipeline", DefaultPipeline);
        managers.AddComponent<AchievementController>();
        managers.AddComponent<ProgressController>();
        managers.SetActive(true);
        new GameObject("QuestManager").AddComponent<QuestManager>();
        return gameManager;
    }

    /// <summary>A level: the King on a platform, the level and GUI managers, a camera with its
    /// shake, the inventory's input, the HUD.</summary>
    public static GameObject LevelScene()
    {
        var platform = new GameObject("Platform") { layer = LayerMask.NameToLayer("Platforms") };
        platform.transform.position = new Vector3(0, -0.5f);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);

        GameObject king = King();
        king.SetActive(true);

        GameObject level = Scene.Asleep("LevelManager");
        level.AddComponent<LevelManager>().SceneCharacters.Add(king.GetComponent<Character>());
        GUIManager gui = level.AddComponent<GUIManager>();
        gui.PauseScreen = Scene.Asleep("Pause screen");
        gui.MapScreen = Scene.Asleep("Map screen");
        level.SetActive(true);

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake>();
        new GameObject("Inventory").AddComponent<InventoryInputManager>();

        GameObject hud = Scene.Asleep("HUD");
        Animator hudAnimator = hud.AddComponent<Animator>();
        hud.AddComponent<DarkMatterHUD>().With("animator", hudAnimator);
        hud.AddComponent<HealingAbilityHUD>().With("animator", hudAnimator);
        hud.SetActive(true);
        return king;
    }

    /// <summary>The King, asleep: his parts are set up, and he wakes when activated.</summary>
    public static GameObject King()
    {
        GameObject king = Scene.Asleep("The King", 0, 1);
        king.tag = "Player";
        king.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        king.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        king.AddComponent<Animator>();
        king.AddComponent<Character>();
        king.AddComponent<Health>();
        king.AddComponent<CorgiController>();
        king.AddComponent<KingControllUtils>();
        king.AddComponent<SkillController>();
        king.AddComponent<BowController>();
        king.AddComponent<HealthController>();
        king.AddComponent<CharacterSoul>();
        king.AddComponent<CharacterMagnetItems>().With("magnetCoins", true).With("magnetCoinsDelay", 0.5f);

        GameObject particles = Scene.Asleep("Healing particles");
        particles.transform.SetParent(king.transform);
        particles.SetActive(true);
        king.AddComponent<CharacterHealing>()
            .With("maxHealingResource", 100f).With("maxHealingLoads", 3).With("healingAmount", 3)
            .With("castTime", 0.5f).With("healingTime", 0.2f).With("coolDown", 1f).With("pickShardsCooldown", 0.5f)
            .With("fallTimeInterval", 0.5f).With("bloodFallAmount", 2f)
            .With("_animatorHealingParticles", particles.AddComponent<Animator>())
            .With("blood1Particles", particles.AddComponent<ParticleSystem>())
            .With("blood2Particles", particles.AddComponent<ParticleSystem>());

        GameObject spawner = Scene.Asleep("Dark matter spawner");
        spawner.transform.SetParent(king.transform, false);
        spawner.AddComponent<DarkMatterSpawner>()
            .With("spawnPoints", Points(spawner, "Pebble point", 4))
            .With("coinSpawnPoints", Points(spawner, "Coin point", 2))
            .With("darkMatterPrefab", PebblePrefab())
            .With("coinItemPrefab", CoinPrefab());
        spawner.SetActive(true);
        return king;
    }

    public static CoinItem CoinPrefab()
    {
        GameObject coin = Engine.NewPrefab("Coin");
        coin.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        coin.AddComponent<Rigidbody2D>().gravityScale = 0f;
        return coin.AddComponent<CoinItem>().With("magnetMinDistance", 5f).With("magnetSpeed", 10f);
    }

    public static DarkMatterPebbleItem PebblePrefab()
    {
        GameObject pebble = Engine.NewPrefab("Dark matter pebble");
        pebble.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        return pebble.AddComponent<DarkMatterPebbleItem>().With("travelSpeed", 6f).With("rotationSpeed", 8000f);
    }

    private static Transform[] Points(GameObject parent, string name, int count)
    {
        var points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = new GameObject(name + " " + i).transform;
            points[i].SetParent(parent.transform, false);
            points[i].localPosition = new Vector3(i * 2 - count, 3);
        }
        return points;
    }
}
