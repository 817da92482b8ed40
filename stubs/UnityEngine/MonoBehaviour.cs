// Stand-in for UnityEngine.MonoBehaviour: a script. The engine finds its messages (Awake, Start,
// Update, OnTriggerEnter2D, ...) by name, private ones too, and runs its coroutines and invokes.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized] internal bool awoken;
        [System.NonSerialized] internal bool enableSent;
        [System.NonSerialized] internal bool started;

        /// <summary>Runs the routine at once up to its first yield, then each frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Starts the coroutine that the named method of this behaviour returns.</summary>
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        /// <summary>Cancels every pending Invoke of this behaviour.</summary>
        public void CancelInvoke() => Engine.CancelInvoke(this);

        public static void print(object message) => Debug.Log(message);
    }
}
