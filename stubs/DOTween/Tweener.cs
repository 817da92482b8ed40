// Stand-in for DOTween's DG.Tweening.Tweener: a tween from one value to another. As it starts it
// reads its start value; each update sets the value that its eased progress gives. A speed-based
// tweener turns its speed into a duration as it starts.
using System;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        private readonly Func<(TweenCallback<float> set, float distance)> startup;
        private TweenCallback<float> set;

        /// <summary>startup reads the start value and gives the setter of the progress (0 to 1) and
        /// the distance to go.</summary>
        internal Tweener(float duration, Func<(TweenCallback<float>, float)> startup, object target = null) : base(duration, target)
        {
            this.startup = startup;
        }

        internal Tweener(float from, float to, float duration, TweenCallback<float> onUpdate, object target = null)
            : this(duration, () => (p => onUpdate(from + (to - from) * p), Math.Abs(to - from)), target)
        {
        }

        protected override void Startup()
        {
            (set, float distance) = startup();
            if (speedBased) duration = duration > 0 ? distance / duration : 0;
        }

        protected override void Apply() => set(Progress);
    }
}
