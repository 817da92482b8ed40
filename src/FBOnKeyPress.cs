/*
 * Plays FBFeedbacks whenever Rewired button action 7 goes down for the player given by playerID,
 * which has no assignment here and so stays 0.
 */
using MoreMountains.Feedbacks;
using Rewired;
using UnityEngine;

public class FBOnKeyPress : MonoBehaviour
{
    private int playerID;
    private Player _player;
    private bool _FBInProgress;
    public MMFeedbacks FBFeedbacks;

    void Start()
    {
        _player = ReInput.players.GetPlayer(playerID);
    }

    void Update()
    {
        if (_player.GetButtonDown(7) && _FBInProgress == false)
        {
            LaunchFB();
        }
    }

    private void LaunchFB()
    {
        _FBInProgress = false;
        FBFeedbacks?.PlayFeedbacks();
    }
}
