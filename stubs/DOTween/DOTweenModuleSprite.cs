// Stand-in for DOTween's DG.Tweening.DOTweenModuleSprite: the tweens of sprites.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        /// <summary>Tweens the sprite's colour from its colour as the tween starts.</summary>
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            new Tweener(duration, () =>
            {
                Color start = target.color;
                return (p => target.color = new Color(start.r + (endValue.r - start.r) * p, start.g + (endValue.g - start.g) * p,
                    start.b + (endValue.b - start.b) * p, start.a + (endValue.a - start.a) * p), 0f);
            }, target);
    }
}
