using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor takes his sword back with a two-handed slash and its wave. Times are in seconds, speeds
/// in units a second.
/// </summary>
[Serializable]
public class SwordRecoverAttackConfig
{
    [Header("Settings")]
    public float timeBeforeAppear;
    public float clueDuration;
    public float timeBeforeSlash;
    public bool enableSlashWave;
    public float slashWaveSpeed;
    public float slashWaveTimeAlive;

    [Header("References")]
    public Transform waveInstantiatePoint;
    public Animator slashWavePrefab;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks;
    public MMFeedbacks slashFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
