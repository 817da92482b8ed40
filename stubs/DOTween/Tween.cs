// Stand-in for DOTween's DG.Tweening.Tween: a value moving over time. Tweens are ticked each frame
// by a hidden object's Update, with scaled time, as DOTween's own runner does in Unity; a tween
// is killed when it completes.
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
        internal object target;
        internal TweenCallback onComplete;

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

        protected abstract void Apply();

        internal static void TickAll(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.killed) continue;
                tween.elapsed += deltaTime;
                tween.Apply();
                if (tween.elapsed < tween.duration) continue;
                tween.killed = true;
                tween.onComplete?.Invoke();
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
