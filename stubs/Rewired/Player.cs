// Stand-in for Rewired's Rewired.Player: a player's buttons by action id and its controller's
// vibration (kept, nothing shakes). The host presses and releases the buttons.
using System.Collections.Generic;

namespace Rewired
{
    public sealed class Player
    {
        private readonly HashSet<int> held = new HashSet<int>();
        private readonly Dictionary<int, float> vibration = new Dictionary<int, float>();

        public bool GetButton(int actionId) => held.Contains(actionId);

        public void SetVibration(int motorIndex, float motorLevel, float duration) => vibration[motorIndex] = motorLevel;

        /// <summary>Holds or releases the action's button. // host side</summary>
        public void SetButton(int actionId, bool pressed)
        {
            if (pressed) held.Add(actionId);
            else held.Remove(actionId);
        }
    }
}
