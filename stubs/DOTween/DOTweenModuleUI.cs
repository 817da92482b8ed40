// Stand-in for DOTween's DG.Tweening.DOTweenModuleUI: the tweens of UI elements.
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>Fills the image from its current fill to endValue.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            new Tweener(target.fillAmount, endValue, duration, value => target.fillAmount = value, target);
    }
}
