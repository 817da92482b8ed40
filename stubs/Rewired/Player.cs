// Stand-in for Rewired's Rewired.Player: a player's buttons by action id and its controller's
// vibration (kept, nothing shakes). The host presses and releases the buttons.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        // The frame in which each held button went down.
        private readonly Dictionary<int, int> held = new Dictionary<int, int>();
        private readonly Dictionary<int, float> vibration = new Dictionary<int, float>();

        public bool GetButton(int actionId) => held.ContainsKey(actionId);

        /// <summary>True in the frame the button went down.</summary>
        public bool GetButtonDown(int actionId) => held.TryGetValue(actionId, out int frame) && frame == Time.frameCount;

        public void SetVibration(int motorIndex, float motorLevel, float duration) => vibration[motorIndex] = motorLevel;

        /// <summary>Presses (down for the next frame) or releases the action's button. // host side</summary>
        public void SetButton(int actionId, bool pressed)
        {
            if (!pressed) held.Remove(actionId);
            else if (!held.ContainsKey(actionId)) held[actionId] = Time.frameCount + 1;
        }
    }
}
