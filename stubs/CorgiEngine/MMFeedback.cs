// Stand-in for MoreMountains.Feedbacks.MMFeedback: one feedback of an MMFeedbacks, a component beside
// it, named by its Label; Play runs what the feedback does (CustomPlayFeedback). Nothing is shown or
// heard here.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public abstract class MMFeedback : MonoBehaviour
    {
        public bool Active = true;
        public string Label = "MMFeedback";

        public virtual void Play(Vector3 position, float attenuation = 1.0f) => CustomPlayFeedback(position, attenuation);

        protected virtual void CustomPlayFeedback(Vector3 position, float attenuation = 1.0f) { }
    }
}
