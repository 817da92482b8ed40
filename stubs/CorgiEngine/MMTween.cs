// Stand-in for MoreMountains.Tools.MMTween: the curves that its tweens (and the faders) follow.
namespace MoreMountains.Tools
{
    public class MMTween
    {
        public enum MMTweenCurve
        {
            LinearTween
        }
    }
}
