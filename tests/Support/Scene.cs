using System.Collections.Generic;
using System.Reflection;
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
    }
}

/// <summary>Builds objects as a scene holds them: a component's serialized fields are set by name
/// while its object is still inactive, and the object wakes when it is activated.</summary>
public static class Scene
{
    public static GameObject Asleep(string name, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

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

    public static T With<T>(this T target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static T Read<T>(this object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

    private static FieldInfo Field(System.Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        throw new System.MissingFieldException(name);
    }
}

/// <summary>A script for the prefabs of tests: records where each live copy wakes.</summary>
public class Spawned : MonoBehaviour
{
    public static readonly List<Vector3> Positions = new List<Vector3>();

    private void Awake() => Positions.Add(transform.position);
}
