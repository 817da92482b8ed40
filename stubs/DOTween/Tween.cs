// Stand-in for DOTween's DG.Tweening.Tween: a value moving over time. Tweens are ticked each frame
// by a hidden object's Update, with scaled time, as DOTween's own runner does in Unity (those set to
// the fixed update, each fixed step); a tween waits out its delay, reads its start value as it
// starts, calls back on each update and is killed when it completes (a looped one starts over until
// its loops are done). A tween put in a sequence is played by the sequence. DOTween.Kill kills the
// tweens of a target or an id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static DOTweenRunner runner;

        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool killed;
        internal bool started;
        internal bool speedBased;
        internal object target;
        internal object id;
        internal float delay;
        internal UpdateType updateType;
        internal bool completed;
        /// <summary>How many times it plays, from its start each time; -1 for ever.</summary>
        internal int loops = 1;
        internal TweenCallback onUpdate;

        /// <summary>Called when the tween completes (not when it is killed).</summary>
        public TweenCallback onComplete;

        protected Tween(float duration, object target = null)
        {
            this.duration = duration;
            this.target = target;
            running.Add(this);
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
        }

        /// <summary>False once the tween is killed or complete.</summary>
        public bool active => !killed;

        /// <summary>The eased progress, 0 to 1.</summary>
        protected float Progress
        {
            get
            {
                float t = duration <= 0 ? 1f : Math.Min(elapsed / duration, 1f);
                return ease == Ease.Linear ? t : ease == Ease.OutSine ? (float)Math.Sin(t * Math.PI / 2) : t * (2f - t);
            }
        }

        /// <summary>Reads the start value, as the tween starts.</summary>
        protected virtual void Startup() { }

        protected abstract void Apply();

        /// <summary>Takes the tween to that time of its own, starting it first if it has not started.</summary>
        internal void Goto(float position)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = position;
            Apply();
            onUpdate?.Invoke();
        }

        internal void Complete()
        {
            killed = completed = true;
            onComplete?.Invoke();
        }

        /// <summary>Hands the tween to a sequence, which plays it from then on.</summary>
        internal void Nest() => running.Remove(this);

        /// <summary>Ticks the tweens of that update (the fixed one, or the frame's).</summary>
        internal static void TickAll(float deltaTime, bool fixedUpdate)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.killed || (tween.updateType == UpdateType.Fixed) != fixedUpdate) continue;
                float step = deltaTime;
                if (tween.delay > 0f)
                {
                    tween.delay -= step;
                    if (tween.delay > 0f) continue;
                    step = -tween.delay;
                }
                tween.Goto(tween.elapsed + step);
                if (tween.elapsed < tween.duration) continue;
                if (tween.loops == 1 || tween.duration <= 0f) tween.Complete();
                else
                {
                    if (tween.loops > 1) tween.loops--;
                    tween.elapsed -= tween.duration;
                }
            }
            running.RemoveAll(t => t.killed);
        }

        internal static void KillAll() => running.Clear();

        /// <summary>Kills the tweens of the target, or of the id, without completing them.</summary>
        internal static void Kill(object targetOrId)
        {
            foreach (Tween tween in running)
                if (ReferenceEquals(tween.target, targetOrId) || Equals(tween.id, targetOrId)) tween.killed = true;
        }
    }
}
