// Stand-in for Corgi Engine's MoreMountains.Feedbacks.MMFeedbackInstantiateObject, the feedback that
// spawns an object, with the settings the game added (instantiateOnThisPosition,
// transformToInstantiate, inheritRotation, rotateOffset, instantiateAsChildren, parentRotation: where
// the copy goes and whose rotation it takes); here it only keeps them.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbackInstantiateObject : MMFeedback
    {
        public bool instantiateOnThisPosition;
        public Transform transformToInstantiate;
        public bool inheritRotation;
        public bool rotateOffset;
        public bool instantiateAsChildren;
        public bool parentRotation;
    }
}
