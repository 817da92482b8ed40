using System.Collections.Generic;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        Spawned.Positions.Clear();
        // Each test saves into a folder of its own.
        string saves = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", saves);
        ESAsync.ResetInitialized();
        // A new game acquires no perk.
        foreach (KingPerks.Perk perk in KingPerks.Perks.Values) typeof(KingPerks.Perk).GetProperty("Acquired").SetValue(perk, false);
    }
}

/// <summary>The tests' own scene helpers, beside the scenes of the start (Scenes).</summary>
public static class Scene
{
    /// <summary>An active object with a box collider and a body that gravity doesn't pull.</summary>
    public static GameObject Body(string name, float x, float y, float size = 1f, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, y);
        gameObject.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        return gameObject;
    }

    /// <summary>What the action writes to the console.</summary>
    public static string Printed(System.Action action)
    {
        var log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return log.ToString();
    }
}

/// <summary>Starts the game on a save slot, as the title menu does when it continues a game.</summary>
public static class World
{
    public static void Start(int slot)
    {
        Scenes.Start();
        ESAsync.Initialize();
        ESAsync.SetCurrentSlot(slot);
        MoreMountains.CorgiEngine.GameManager.Instance.ActualFileName = $"Save{slot}/SaveFile.es3";
    }

    /// <summary>Starts the game on slot 1 and loads the level.</summary>
    public static void InLevel()
    {
        Start(1);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Level);
        Engine.Run(0.1f);
    }
}

/// <summary>A script for the prefabs of tests: records where each live copy wakes.</summary>
public class Spawned : MonoBehaviour
{
    public static readonly List<Vector3> Positions = new List<Vector3>();

    private void Awake() => Positions.Add(transform.position);
}
