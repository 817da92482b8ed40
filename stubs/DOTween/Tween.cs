// Stand-in for DOTween's DG.Tweening.Tween: a value moving over time. Tweens are ticked each frame
// by a hidden object's Update, with scaled time, as DOTween's own runner does in Unity; a tween
// reads its start value as it starts, calls back on each update and is killed when it completes.
// A tween put in a sequence is played by the sequence.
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

        /// <summary>The eased progress, 0 to 1.</summary>
        protected float Progress
        {
            get
            {
                float t = duration <= 0 ? 1f : Math.Min(elapsed / duration, 1f);
                return ease == Ease.Linear ? t : t * (2f - t);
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
            killed = true;
            onComplete?.Invoke();
        }

        /// <summary>Hands the tween to a sequence, which plays it from then on.</summary>
        internal void Nest() => running.Remove(this);

        internal static void TickAll(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.killed) continue;
                tween.Goto(tween.elapsed + deltaTime);
                if (tween.elapsed >= tween.duration) tween.Complete();
            }
            running.RemoveAll(t => t.killed);
        }

        internal static void KillAll() => running.Clear();

        /// <summary>Kills the target's tweens without completing them.</summary>
        internal static void Kill(object target)
        {
            foreach (Tween tween in running)
                if (ReferenceEquals(tween.target, target)) tween.killed = true;
        }
    }
}
