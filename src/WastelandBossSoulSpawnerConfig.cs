/*
 * Holds inspector-set soul spawn ranges and a distance, with no behaviour of its own.
 */
using NaughtyAttributes;
using UnityEngine;

public class WastelandBossSoulSpawnerConfig : MonoBehaviour
{
    [MinMaxSlider(0.01f, 100)] public Vector2 spawnFrequencyRange;
    [MinMaxSlider(0.01f, 100)] public Vector2 soulSpeedRange;
    public float distance;
}
