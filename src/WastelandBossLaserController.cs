/*
 * Drives a laser through the Animator integer "status", 1 for on and 0 for off, with warm-up and
 * firing feedbacks. TurnOn and TurnOff switch it at once, while StartSequence, started by the
 * caller as a coroutine, repeats warm-up, on and off phases.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

public class WastelandBossLaserController : MonoBehaviour
{
    private static readonly int AnimStatus = Animator.StringToHash("status");
    [SerializeField] private float warmDuration;
    [SerializeField] private float activeDuration;
    [SerializeField] private float timeBetweenLoop;
    [SerializeField] private Animator laserAnim;
    [SerializeField] private MMFeedbacks laserWarmFeedBack;
    [SerializeField] private MMFeedbacks laserFeedBack;
        
    public void TurnOn()
    {
        // The firing feedback starts only on a change from off to on, so a repeated call does not
        // restart it.
        if (laserAnim.GetInteger(AnimStatus) != 1)
        {
            laserFeedBack?.PlayFeedbacks();
        }
            
        laserAnim.SetInteger(AnimStatus, 1);
    }
    public void TurnOff()
    {
            
        laserFeedBack?.StopFeedbacks();
        laserAnim.SetInteger(AnimStatus, 0);
    }

    public IEnumerator StartSequence()
    {
        // Never ends by itself; it runs until it is stopped or its GameObject is deactivated or
        // destroyed.
        while (true)
        {
            laserWarmFeedBack?.PlayFeedbacks();
            
            yield return new WaitForSeconds(warmDuration);
            
            if (laserAnim.GetInteger(AnimStatus) != 1)
            {
                laserFeedBack?.PlayFeedbacks();
            }
            laserAnim.SetInteger(AnimStatus, 1);
            
            yield return new WaitForSeconds(activeDuration);
            
            laserFeedBack?.StopFeedbacks();
            laserAnim.SetInteger(AnimStatus, 0);

            yield return new WaitForSeconds(timeBetweenLoop);
        }
    }
}
