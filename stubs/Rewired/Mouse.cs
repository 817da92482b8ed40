// Stand-in for Rewired's Rewired.Mouse: the player's mouse and how far it moved this frame, in screen
// pixels. The host moves it.
using UnityEngine;

namespace Rewired
{
    public sealed class Mouse : Controller
    {
        private Vector2 delta;
        private int frame = -1;

        internal Mouse() : base(ControllerType.Mouse, "Mouse") { }

        public Vector2 screenPositionDelta => frame == Time.frameCount ? delta : Vector2.zero;

        /// <summary>Moves the mouse by that many pixels in the next frame. // host side</summary>
        public void Move(Vector2 pixels)
        {
            delta = pixels;
            frame = Time.frameCount + 1;
        }
    }
}
