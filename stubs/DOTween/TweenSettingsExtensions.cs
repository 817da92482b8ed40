// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the chained settings of a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Called when the tween completes (not when it is killed).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Tweens are killed when they complete, so this only confirms it.</summary>
        public static T SetAutoKill<T>(this T t) where T : Tween => t;
    }
}
