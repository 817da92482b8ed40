// Stand-in for DOTween's DG.Tweening.DOTween: tweens of plain values, sequences, and killing tweens.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens a value from startValue to endValue, giving each new value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(startValue, endValue, duration, value => setter(value));

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the tweens of that target or id.</summary>
        public static void Kill(object targetOrId) => Tween.Kill(targetOrId);
    }
}
