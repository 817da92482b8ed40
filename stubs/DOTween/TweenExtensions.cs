// Stand-in for DOTween's DG.Tweening.TweenExtensions: what can be done with a tween once made.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitWhile(() => !t.killed);

        public static bool IsComplete(this Tween t) => t.completed;

        /// <summary>Stops the tween without completing it: onComplete is not called.</summary>
        public static void Kill(this Tween t) => t.killed = true;

        /// <summary>True until the tween completes or is killed (its delay included).</summary>
        public static bool IsPlaying(this Tween t) => !t.killed;
    }
}
