using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The emperor's slashes beside the King, a count in slashesAmount's range, each with its wave.
/// Times are in seconds, speeds in units a second.
/// </summary>
[Serializable]
public class SwordSlashConfig
{
    [Header("Settings")]
    public Vector2 slashesAmount;
    public float timeBeforeFirstSlash;
    public float timeBetweenSlashes;
    public float distanceFromKing;
    public float clueDuration;
    public bool enableSlashWave;
    public float slashWaveSpeed;
    public float slashWaveTimeAlive;

    [Header("References")]
    public Transform minPossiblePosition;
    public Transform maxPossiblePosition;
    public Transform waveInstantiatePoint;
    public Animator slashWavePrefab;

    [Header("Feedbacks")]
    public MMFeedbacks clueFeedbacks;
    public MMFeedbacks appearFeedbacks0;
    public MMFeedbacks appearFeedbacks1;
    public MMFeedbacks appearFeedbacks2;
    public MMFeedbacks slashFeedbacks;
    public MMFeedbacks disappearFeedbacks;
}
