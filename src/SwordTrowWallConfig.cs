using System;
using DG.Tweening;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor's sword thrown into a wall, where the scene's nailed sword stands for it until he
/// recovers it. Times are in seconds, speeds in units a second.
/// </summary>
[Serializable]
public class SwordTrowWallConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float clueDuration;
    public float swordMoveSpeed;
    public Ease swordMoveEase;

    [Header("References")]
    public Transform nailedSword;
    public Transform swordOrigin;
    public Transform rightSwordDestination;
    public Transform leftSwordDestination;
    public GameObject swordProjectilePrefab;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks swordImpactWallFeedbacks;
    public MMFeedbacks swordStartMoveFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
