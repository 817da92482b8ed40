// Stand-in for DOTween's DG.Tweening.Ease: how a tween's value moves over its duration.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine
    }
}
