// Stand-in for MoreMountains.Feedbacks.MMTimeScaleEvent: sets the time scale (Set, with no
// lerp).
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public struct MMTimeScaleEvent
    {
        public static void Trigger(MMTimeScaleMethods timeScaleMethod, float timeScale, float duration, bool lerp, float lerpSpeed, bool infinite)
        {
            if (timeScaleMethod == MMTimeScaleMethods.Set) Time.timeScale = timeScale;
        }
    }
}
