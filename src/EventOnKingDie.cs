using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The scene's answer to the King's death in a boss room (the object tagged "ResetBossFB"): the boss
/// calls PlayFeedback, which plays the feedbacks that reset the room.
/// </summary>
public class EventOnKingDie : MonoBehaviour
{
    [SerializeField] private MMFeedbacks feedbacks;

    public void PlayFeedback()
    {
        feedbacks?.PlayFeedbacks();
    }
}
