// Stand-in for DOTween's DG.Tweening.Tweener: a tween from one value to another, which calls back
// with each new value.
namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        private readonly float from;
        private readonly float to;
        private readonly TweenCallback<float> onUpdate;

        internal Tweener(float from, float to, float duration, TweenCallback<float> onUpdate, object target = null) : base(duration, target)
        {
            this.from = from;
            this.to = to;
            this.onUpdate = onUpdate;
        }

        protected override void Apply() => onUpdate(from + (to - from) * Progress);
    }
}
