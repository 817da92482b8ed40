// Stand-in for Rewired's Rewired.Player: a player's buttons and axes by action id, its controller's
// vibration (kept, nothing shakes) and its mouse. The host presses the buttons, holds the axes and
// moves the mouse.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        // The frame in which each held button went down, and the time it was pressed.
        private readonly Dictionary<int, int> held = new Dictionary<int, int>();
        private readonly Dictionary<int, float> pressedAt = new Dictionary<int, float>();
        private readonly Dictionary<int, float> vibration = new Dictionary<int, float>();
        private readonly Dictionary<int, float> axes = new Dictionary<int, float>();

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public bool GetButton(int actionId) => held.ContainsKey(actionId);

        /// <summary>True in the frame the button went down.</summary>
        public bool GetButtonDown(int actionId) => held.TryGetValue(actionId, out int frame) && frame == Time.frameCount;

        /// <summary>How long the button has been held, in seconds; 0 while it is up.</summary>
        public double GetButtonTimePressed(int actionId) => held.ContainsKey(actionId) ? Time.unscaledTime - pressedAt[actionId] : 0d;

        /// <summary>The axis's value, -1 to 1.</summary>
        public float GetAxis(int actionId) => axes.TryGetValue(actionId, out float value) ? value : 0f;

        /// <summary>Holds the action's axis at the value. // host side</summary>
        public void SetAxis(int actionId, float value) => axes[actionId] = value;

        public void SetVibration(int motorIndex, float motorLevel, float duration) => vibration[motorIndex] = motorLevel;

        /// <summary>Presses (down for the next frame) or releases the action's button. // host side</summary>
        public void SetButton(int actionId, bool pressed)
        {
            if (!pressed) held.Remove(actionId);
            else if (!held.ContainsKey(actionId))
            {
                held[actionId] = Time.frameCount + 1;
                pressedAt[actionId] = Time.unscaledTime;
            }
        }

        /// <summary>The player's controllers: the computer's mouse.</summary>
        public sealed class ControllerHelper
        {
            public bool hasMouse => true;

            public Mouse Mouse { get; } = new Mouse();
        }
    }
}
