// Stand-in for MoreMountains.Tools.MMEventManager: delivers each event at once to every listener of
// its type, in the order they started listening.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    public static class MMEventManager
    {
        private static readonly Dictionary<Type, List<object>> listeners = new Dictionary<Type, List<object>>();

        public static void AddListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (!listeners.TryGetValue(typeof(T), out List<object> list)) listeners[typeof(T)] = list = new List<object>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        public static void RemoveListener<T>(MMEventListener<T> listener) where T : struct
        {
            if (listeners.TryGetValue(typeof(T), out List<object> list)) list.Remove(listener);
        }

        public static void TriggerEvent<T>(T newEvent) where T : struct
        {
            if (!listeners.TryGetValue(typeof(T), out List<object> list)) return;
            foreach (MMEventListener<T> listener in list.ToArray()) listener.OnMMEvent(newEvent);
        }
    }
}
