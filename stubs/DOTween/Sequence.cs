// Stand-in for DOTween's DG.Tweening.Sequence: a timeline of tweens, callbacks and intervals,
// played as one tween. Each tween plays at its place in the timeline, and each callback is called
// once as the timeline passes its place.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAppended;

        internal Sequence() : base(0f)
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            lastAppended = duration;
            Insert(duration, tween);
            return this;
        }

        /// <summary>Plays the tween along with the one appended last.</summary>
        public Sequence Join(Tween tween)
        {
            Insert(lastAppended, tween);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        private void Insert(float at, Tween tween)
        {
            tween.Nest();
            items.Add(new Item { at = at, tween = tween });
            if (at + tween.duration > duration) duration = at + tween.duration;
        }

        protected override void Apply()
        {
            foreach (Item item in items)
            {
                if (item.done || elapsed < item.at) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    continue;
                }
                item.tween.Goto(elapsed - item.at);
                if (item.tween.elapsed < item.tween.duration) continue;
                item.done = true;
                item.tween.Complete();
            }
        }
    }
}
