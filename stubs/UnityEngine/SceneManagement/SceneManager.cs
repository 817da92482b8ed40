// Stand-in for UnityEngine.SceneManagement.SceneManager: one active scene. LoadScene takes effect
// at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed, the named scene
// becomes active and sceneLoaded is raised, so that the host builds what the scene holds.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static Scene active = new Scene("");
        private static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => 1;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => pending = sceneName;

        /// <summary>Loads the scene asked for, if any; true when one was loaded.</summary>
        internal static bool LoadPending()
        {
            if (pending == null) return false;
            active = new Scene(pending);
            pending = null;
            Engine.DestroyScene();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            return true;
        }

        internal static void Reset()
        {
            active = new Scene("");
            pending = null;
            sceneLoaded = null;
        }
    }
}
