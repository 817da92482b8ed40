// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiControllerState: what the controller
// touches, and whether it landed at the last step.
namespace MoreMountains.CorgiEngine
{
    public class CorgiControllerState
    {
        public bool IsCollidingLeft { get; set; }
        public bool IsCollidingRight { get; set; }
        public bool IsCollidingBelow { get; set; }
        public bool IsCollidingAbove { get; set; }

        public bool IsGrounded { get; set; }

        /// <summary>True for the one step in which the controller lands.</summary>
        public bool JustGotGrounded { get; set; }
    }
}
