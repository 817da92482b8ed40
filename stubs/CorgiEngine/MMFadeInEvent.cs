// Stand-in for MoreMountains.Tools.MMFadeInEvent: asks the scene's fader to fade the screen to black
// over the duration; delivered through MMEventManager.
namespace MoreMountains.Tools
{
    public struct MMFadeInEvent
    {
        public float Duration;
        public MMTween.MMTweenCurve Curve;

        public static void Trigger(float duration, MMTween.MMTweenCurve tween) =>
            MMEventManager.TriggerEvent(new MMFadeInEvent { Duration = duration, Curve = tween });
    }
}
