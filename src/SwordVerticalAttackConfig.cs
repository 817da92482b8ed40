using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor's sword thrown at the wall, caught and brought down on the floor. Times are in seconds.
/// </summary>
[Serializable]
public class SwordVerticalAttackConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float clueDuration;
    public float timeBeforeDisappear;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks swordStartMoveFeedbacks;
    public MMFeedbacks swordImpactWallFeedbacks;
    public MMFeedbacks bossGetSwordFeedbacks;
    public MMFeedbacks bossAttackFeedbacks;
    public MMFeedbacks swordImpactFloorFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
