// Stand-in for Easy Save 3's ES3: typed keys in files under Application.persistentDataPath, one
// JSON object per file (System.Text.Json), each key holding its type's name and its value. Keys
// are read and written in the cache (Location.Cache); CacheFile reads a file into the cache and
// StoreCachedFile writes it back.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES3
{
    public enum Location
    {
        Cache
    }

    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    private static readonly Dictionary<string, JsonObject> cache = new Dictionary<string, JsonObject>();

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        JsonObject file = Open(settings);
        file[key] = new JsonObject { ["__type"] = typeof(T).FullName, ["value"] = JsonSerializer.SerializeToNode(value, Options) };
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
    {
        JsonObject file = Open(settings);
        return file[key] is JsonObject entry ? entry["value"].Deserialize<T>(Options) : defaultValue;
    }

    public static bool KeyExists(string key, ES3Settings settings) => Open(settings).ContainsKey(key);

    public static void DeleteKey(string key, ES3Settings settings) => Open(settings).Remove(key);

    public static bool FileExists(string filePath) => File.Exists(FullPath(filePath));

    public static void DeleteFile(string filePath)
    {
        if (File.Exists(FullPath(filePath))) File.Delete(FullPath(filePath));
    }

    /// <summary>Reads the file into the cache (an empty one if the file doesn't exist).</summary>
    public static void CacheFile(string filePath) => cache[filePath] = Read(filePath);

    /// <summary>Writes the cached file to disk.</summary>
    public static void StoreCachedFile(string filePath)
    {
        if (!cache.TryGetValue(filePath, out JsonObject file)) return;
        string path = FullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToJsonString(Options));
    }

    private static JsonObject Open(ES3Settings settings)
    {
        if (!cache.TryGetValue(settings.path, out JsonObject file)) cache[settings.path] = file = Read(settings.path);
        return file;
    }

    private static JsonObject Read(string filePath)
    {
        string path = FullPath(filePath);
        return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
    }

    private static string FullPath(string filePath) => Path.Combine(Application.persistentDataPath, filePath);
}
