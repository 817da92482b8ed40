using System;
using DG.Tweening;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor calls his nailed sword back to his hand. Times are in seconds, speeds in units a second.
/// </summary>
[Serializable]
public class SwordRecoverNormalConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float clueDuration;
    public float timeBeforeSwordMove;
    public float swordMoveSpeed;
    public Ease swordMoveEase;

    [Header("References")]
    public Transform swordNailed;
    public Transform swordDestination;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks swordStartMoveFeedbacks;
    public MMFeedbacks bossGetSwordFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
