// Stand-in for UnityEngine.Application: the running game. Its saves go to the folder named by the
// environment variable GAME_DATA_PATH, else to a folder under the system's temp folder.
using System;
using System.Globalization;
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

        /// <summary>The frame rate asked for (-1: the platform's default); the host's steps don't
        /// follow it.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Always in play mode: there is no editor here.</summary>
        public static bool isPlaying => true;

        /// <summary>The game's version: the Game assembly's.</summary>
        public static string version => typeof(Application).Assembly.GetName().Version.ToString(3);

        /// <summary>The system's language, from its culture; the host may set another.</summary>
        public static SystemLanguage systemLanguage { get; set; } = FromCulture(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

        /// <summary>Nothing quits here: the host ends the run.</summary>
        public static void Quit() { }

        private static SystemLanguage FromCulture(string code) => code switch
        {
            "en" => SystemLanguage.English,
            "es" => SystemLanguage.Spanish,
            "de" => SystemLanguage.German,
            "fr" => SystemLanguage.French,
            "pt" => SystemLanguage.Portuguese,
            "ru" => SystemLanguage.Russian,
            "ja" => SystemLanguage.Japanese,
            "zh" => SystemLanguage.Chinese,
            _ => SystemLanguage.Unknown
        };
    }
}
