/*
 * Keeps a drone turned toward target with its laser sprite stretched to reach it, and, unless
 * bossSpecial is set, cycles the laser on a timer. After a random delay of up to three seconds,
 * the loop waits a droneOn interval, stops the start feedbacks and sets animator status 0, then
 * waits a droneOff interval, plays them and sets status 1.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

#pragma warning disable 0649
public class scrMiningDrone : MonoBehaviour
{
    public Transform target;
    public SpriteRenderer laserRenderer;
    public float width;

    [MinMaxSlider(1, 5)] public Vector2 droneOn;
    [MinMaxSlider(1, 5)] public Vector2 droneOff;

    [SerializeField] private MMFeedbacks startDroneFeedbacks;
    public float delay;
    public Animator animator;
    private float baseY;

    [SerializeField] private bool bossSpecial;

    void Start()
    {
        if (bossSpecial)
        {
            // baseY is captured before FixedUpdate rescales the laser, so width stays a multiplier
            // of the original height.
            baseY = laserRenderer.transform.localScale.y;
            return;
        }
        delay = Random.Range(0f, 3f);
        StartCoroutine(drone());
        baseY = laserRenderer.transform.localScale.y;
    }

    void FixedUpdate()
    {
        Vector3 lookDir = target.position - transform.position;
        float angle = Vector2.SignedAngle(Vector2.right, lookDir);
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // Tiled length is the world distance divided by the x scale: 6 units at a scale of 2 gives
        // a size of 3, which the scale stretches back to 6.
        laserRenderer.size = new Vector2(Vector2.Distance(target.position, laserRenderer.transform.position) / laserRenderer.transform.localScale.x, laserRenderer.size.y);
        laserRenderer.transform.localScale = new Vector3(laserRenderer.transform.localScale.x,
            baseY * width, laserRenderer.transform.localScale.z);
    }

    IEnumerator drone()
    {
        yield return new WaitForSeconds(delay);

        for (;;)
        {
            yield return new WaitForSeconds(Random.Range(droneOn.x, droneOn.y));
            startDroneFeedbacks?.StopFeedbacks();
            animator.SetInteger("status", 0);
            yield return new WaitForSeconds(Random.Range(droneOff.x, droneOff.y));
            startDroneFeedbacks?.PlayFeedbacks();
            animator.SetInteger("status", 1);
        }
    }
}
