// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: an event without or with one
// argument, calling its listeners in the order they were added (the scene's wiring adds them).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [System.Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray()) listener();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}
