// Stand-in for UnityEngine.Application: the running game. Its saves go to the folder named by the
// environment variable GAME_DATA_PATH, else to a folder under the system's temp folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public delegate void LowMemoryCallback();

        /// <summary>Raised when the system runs low on memory; the host never does here.</summary>
        public static event LowMemoryCallback lowMemory;

        /// <summary>Always in play mode: there is no editor here.</summary>
        public static bool isPlaying => true;
    }
}
