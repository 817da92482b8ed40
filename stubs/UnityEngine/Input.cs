// Stand-in for UnityEngine.Input, the legacy keyboard input. The host presses and releases keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // The frame in which each held key went down.
        private static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();

        /// <summary>True in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out int frame) && frame == Time.frameCount;

        /// <summary>Presses (down for the next frame) or releases a key. // host side</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (!held.ContainsKey(key)) held[key] = Time.frameCount + 1;
        }

        internal static void Reset() => held.Clear();
    }
}
