using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor's sword thrown as a bouncing projectile, toward the destination on the side he faces.
/// Times are in seconds.
/// </summary>
[Serializable]
public class SwordThrowProjectileConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float clueDuration;

    [Header("References")]
    public BouncingMissileController swordProjectilePrefab;
    public Transform swordOrigin;
    public Transform rightSwordDestination;
    public Transform leftSwordDestination;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks swordStartMoveFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
