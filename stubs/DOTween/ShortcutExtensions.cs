// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: the shortcuts on Unity objects.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens of this target.</summary>
        public static void DOKill(this Component target) => Tween.Kill(target);
    }
}
