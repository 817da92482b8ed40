// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: the shortcuts on Unity objects. Each tween
// reads the object's value as it starts.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut returns a Tweener whose startup reads the transform's value when the tween
    /// starts and gives a setter driven by the eased progress, plus the distance that a speed-based
    /// tween uses; the transform is the tween's target, so DOKill finds it.
    /// </summary>
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens of this target.</summary>
        public static void DOKill(this Component target) => Tween.Kill(target);

        /// <summary>Moves to endValue (snapping, rounding to whole units, is not done here).</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(duration, () =>
            {
                Vector3 start = target.position;
                return (p => target.position = start + (endValue - start) * p, Vector3.Distance(start, endValue));
            }, target);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(duration, () =>
            {
                float start = target.position.x;
                return (p =>
                {
                    Vector3 position = target.position;
                    position.x = start + (endValue - start) * p;
                    target.position = position;
                }, System.Math.Abs(endValue - start));
            }, target);

        /// <summary>Moves along the local x to endValue (snapping is not done here).</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(duration, () =>
            {
                float start = target.localPosition.x;
                return (p =>
                {
                    Vector3 position = target.localPosition;
                    position.x = start + (endValue - start) * p;
                    target.localPosition = position;
                }, System.Math.Abs(endValue - start));
            }, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(duration, () =>
            {
                float start = target.localPosition.y;
                return (p =>
                {
                    Vector3 position = target.localPosition;
                    position.y = start + (endValue - start) * p;
                    target.localPosition = position;
                }, System.Math.Abs(endValue - start));
            }, target);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(duration, () =>
            {
                float start = target.position.y;
                return (p =>
                {
                    Vector3 position = target.position;
                    position.y = start + (endValue - start) * p;
                    target.position = position;
                }, System.Math.Abs(endValue - start));
            }, target);

        /// <summary>Moves to endValue in numJumps jumps, each rising jumpPower above the straight line.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            new Tweener(duration, () =>
            {
                Vector3 start = target.position;
                return (p =>
                {
                    // This stub makes DOJump a single Tweener, unlike DOTween, where it returns a
                    // Sequence.
                    float jump = p * numJumps % 1f;
                    target.position = start + (endValue - start) * p + Vector3.up * (jumpPower * 4f * jump * (1f - jump));
                }, Vector3.Distance(start, endValue));
            }, target);

        /// <summary>Turns to the Euler angles endValue, by the difference of the angles (both modes alike).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(duration, () =>
            {
                Vector3 start = target.eulerAngles;
                // Going from 350 to 10 degrees turns back through 180, not 20 degrees on, unlike
                // DOTween's Fast mode, which takes the shortest way.
                return (p => target.rotation = Quaternion.Euler(start + (endValue - start) * p), Vector3.Distance(start, endValue));
            }, target);

        /// <summary>DORotate, in the parent's space.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(duration, () =>
            {
                Vector3 start = target.localRotation.eulerAngles;
                return (p => target.localRotation = Quaternion.Euler(start + (endValue - start) * p), Vector3.Distance(start, endValue));
            }, target);

        /// <summary>Scales (the local scale) to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(duration, () =>
            {
                Vector3 start = target.localScale;
                return (p => target.localScale = start + (endValue - start) * p, Vector3.Distance(start, endValue));
            }, target);
    }
}
