// Stand-in for MoreMountains.Tools.MMFadeOutEvent: asks the scene's fader to fade the screen back
// in over the duration; delivered through MMEventManager.
namespace MoreMountains.Tools
{
    public struct MMFadeOutEvent
    {
        public float Duration;
        public MMTween.MMTweenCurve Curve;

        public static void Trigger(float duration, MMTween.MMTweenCurve tween) =>
            MMEventManager.TriggerEvent(new MMFadeOutEvent { Duration = duration, Curve = tween });
    }
}
