using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The save layer over Easy Save 3: one file per save slot ("Save{n}/SaveFile.es3") and a global
/// file shared by every slot (options, language, achievements). Saves go to Easy Save's cache, so
/// the next Load sees them at once, and reach the disk asynchronously, at the end of the frame;
/// SaveGame writes the cached files to disk at once.
/// </summary>
public static class ESAsync
{
    private static readonly HashSet<string> _unwritten = new HashSet<string>();
    private static Writer _writer;
    private const string GlobalFile = "GlobalSave.es3";

    private static ES3Settings _slot;
    private static readonly ES3Settings Global = new ES3Settings(GlobalFile, ES3.Location.Cache);

    /// <summary>True once the global file is read; Load and Save wait for it.</summary>
    public static bool Initialized { get; private set; }

    /// <summary>The slot in use, or -1 when none is chosen yet.</summary>
    public static int CurrentSlot { get; private set; } = -1;

    /// <summary>Set by a caller whose save must be written now; SaveGame clears it. The writes here
    /// are synchronous, so every SaveGame already is.</summary>
    public static bool ForceSaving { get; set; }

    private static string SlotFile(int slot)
    {
        return $"Save{slot}/SaveFile.es3";
    }

    public static void Initialize()
    {
        if (Initialized) return;
        ES3.CacheFile(GlobalFile);
        Initialized = true;
    }

    /// <summary>Makes Initialized false until the next Initialize, which reads the files again.</summary>
    public static void ResetInitialized()
    {
        Initialized = false;
        CurrentSlot = -1;
        _slot = null;
    }

    /// <summary>Reads the slot's file, so that its keys are readable at once.</summary>
    public static void SetCurrentSlot(int slot)
    {
        CurrentSlot = slot;
        _slot = new ES3Settings(SlotFile(slot), ES3.Location.Cache);
        ES3.CacheFile(SlotFile(slot));
    }

    public static bool SlotExists(int slot)
    {
        return ES3.FileExists(SlotFile(slot));
    }

    /// <summary>Deletes the slot's file; the menu waits on it with yield return.</summary>
    public static IEnumerator DeleteSlot(int slot)
    {
        ES3.DeleteFile(SlotFile(slot));
        if (slot == CurrentSlot)
        {
            ES3.CacheFile(SlotFile(slot));
        }
        yield break;
    }

    /// <summary>The value saved under the key in the current slot, or the default when it has none
    /// or no slot is chosen.</summary>
    public static T Load<T>(string key, T defaultValue)
    {
        return _slot == null ? defaultValue : ES3.Load(key, defaultValue, _slot);
    }

    public static void Save<T>(string key, T value)
    {
        if (_slot == null) return;
        ES3.Save(key, value, _slot);
        WriteLater(SlotFile(CurrentSlot));
    }

    public static bool KeyExists(string key)
    {
        return _slot != null && ES3.KeyExists(key, _slot);
    }

    public static void DeleteKey(string key)
    {
        if (_slot == null) return;
        ES3.DeleteKey(key, _slot);
        WriteLater(SlotFile(CurrentSlot));
    }

    public static T LoadGlobal<T>(string key, T defaultValue)
    {
        return ES3.Load(key, defaultValue, Global);
    }

    public static void SaveGlobal<T>(string key, T value)
    {
        ES3.Save(key, value, Global);
        WriteLater(GlobalFile);
    }

    public static bool KeyExistsGlobal(string key)
    {
        return ES3.KeyExists(key, Global);
    }

    /// <summary>Writes the global file and, unless only the global options changed, the current
    /// slot's file.</summary>
    public static void SaveGame(bool onlyGlobal)
    {
        Write(GlobalFile);
        if (!onlyGlobal && _slot != null)
        {
            Write(SlotFile(CurrentSlot));
        }
        ForceSaving = false;
    }

    private static void Write(string file)
    {
        ES3.StoreCachedFile(file);
        _unwritten.Remove(file);
    }

    private static void WriteLater(string file)
    {
        _unwritten.Add(file);
        if (_writer != null) return;
        var writer = new GameObject("ESAsync writer");
        Object.DontDestroyOnLoad(writer);
        _writer = writer.AddComponent<Writer>();
    }

    /// <summary>Writes the saves of the frame once the frame's scripts have run.</summary>
    private sealed class Writer : MonoBehaviour
    {
        private void LateUpdate()
        {
            foreach (string file in new List<string>(_unwritten))
            {
                Write(file);
            }
        }
    }
}
