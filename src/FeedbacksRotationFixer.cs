/*
 * Two inspector buttons rewrite settings on every MMFeedbackInstantiateObject under this object,
 * inactive ones included. Fix makes each one spawn at its own transform and inherit rotation. Fix2
 * changes only those that spawn as children, clearing those options and using the parent's
 * rotation instead.
 */
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

public class FeedbacksRotationFixer : MonoBehaviour
{
    [Button]
    public void Fix()
    {
        foreach(MMFeedbackInstantiateObject feedback in GetComponentsInChildren<MMFeedbackInstantiateObject>(true))
        {
            feedback.instantiateOnThisPosition = true;
            feedback.transformToInstantiate = feedback.transform;
            feedback.inheritRotation = true;
            feedback.rotateOffset = true;
        }
    }

    [Button]
    public void Fix2()
    {
        foreach(MMFeedbackInstantiateObject feedback in GetComponentsInChildren<MMFeedbackInstantiateObject>(true))
        {
            if(feedback.instantiateAsChildren)
            {
                feedback.instantiateOnThisPosition = false;
                feedback.transformToInstantiate = null;
                feedback.inheritRotation = false;
                feedback.rotateOffset = false;
                feedback.parentRotation = true;
            }
        }
    }
}
