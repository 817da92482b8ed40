// Stand-in for DOTween's DG.Tweening.DOVirtual: tweens of plain values.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new Tweener(from, to, duration, onVirtualUpdate);
    }
}
