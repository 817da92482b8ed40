// Stand-in for MoreMountains.Feedbacks.MMFeedback: one feedback of an MMFeedbacks, a component beside
// it, named by its Label. Nothing is shown or heard here.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public abstract class MMFeedback : MonoBehaviour
    {
        public string Label = "MMFeedback";
    }
}
