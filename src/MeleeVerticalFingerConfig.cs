using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor's melee finger strike from above the King, with its impact wave; the animator holds
/// the pose of the strike for timeAfterAttack. Times are in seconds.
/// </summary>
[Serializable]
public class MeleeVerticalFingerConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float distanceFromKing;
    public float clueDuration;
    public float timeAfterAttack;

    [Header("References")]
    public Transform maxPossiblePosition;
    public Transform impactInstantiatePoint;
    public GameObject impactWavePrefab;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks attackFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
