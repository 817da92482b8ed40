// Stand-in for DOTween's DG.Tweening.DOVirtual: tweens of plain values, and delayed calls.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new Tweener(from, to, duration, onVirtualUpdate);

        /// <summary>Calls back once the delay has passed.</summary>
        public static Tweener DelayedCall(float delay, TweenCallback callback) =>
            new Tweener(0f, 1f, delay, _ => { }).OnComplete(callback);
    }
}
