/*
 * Waits eventTime seconds of scaled time after Start, then plays the assigned feedbacks once, or
 * does nothing if none are set.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

public class EventAfterDelay : MonoBehaviour
{
    public float eventTime = 0f;
    public MMFeedbacks eventFeedbacks;

    void Start()
    {
        StartCoroutine(doFeedbackCourotine());
    }

    IEnumerator doFeedbackCourotine()
    {
        yield return new WaitForSeconds(eventTime);

        eventFeedbacks?.PlayFeedbacks();
    }
}
