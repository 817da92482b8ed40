/*
 * Holds stop probability, stop duration and its variation for one patrol waypoint; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class PatrolWaypoint : MonoBehaviour
{
    public float StopProbability = 0.5f;
    public float StopDuration = 3f; 
    public float StopDurationVariation = 2f;
}
