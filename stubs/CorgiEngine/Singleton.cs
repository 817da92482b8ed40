// Stand-in for MoreMountains.Tools.Singleton: the one instance of a manager of the current scene.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        /// <summary>The instance of this scene, or null when the scene has none.</summary>
        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>();
                return _instance;
            }
        }

        protected virtual void Awake() => _instance = this as T;
    }
}
