// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiControllerState: what the controller
// touches.
namespace MoreMountains.CorgiEngine
{
    public class CorgiControllerState
    {
        public bool IsGrounded { get; set; }
    }
}
