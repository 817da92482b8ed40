/*
 * Turns a LightSwitch's enable and disable events into an alert. Enabling arms it and starts the
 * alert feedback; a Player entering the trigger while armed plays victory and disarms it;
 * disabling while armed plays failure. The _isWorking flag is the shared armed state, so each
 * arming ends in at most one of victory or failure.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class TimerSwitchAlert : MonoBehaviour
{
    [Header("FeedBacks")]
    [SerializeField] private MMFeedbacks alertFeedbacks;
    [SerializeField] private MMFeedbacks victoryFeedbacks;
    [SerializeField] private MMFeedbacks failFeedbacks;

    private LightSwitch _lightSwitch;
    private bool _isWorking;
    private Collider2D _collider2D;

    private void Awake()
    {
        _lightSwitch = GetComponent<LightSwitch>();
        TryGetComponent(out _collider2D);
        _lightSwitch.OnEnabled += OnEnabled;
        _lightSwitch.OnDisabled += OnDisabled;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (_isWorking && collider.CompareTag("Player"))
        {
            alertFeedbacks?.StopFeedbacks();
            victoryFeedbacks?.PlayFeedbacks();
            _isWorking = false;
            // Turning the collider off ends trigger checks until the next OnEnabled turns it back
            // on.
            _collider2D.enabled = false;
        }
    }

    private void OnEnabled()
    {
        if (_isWorking) return;
        if (_collider2D && !_collider2D.enabled)
        {
            _collider2D.enabled = true;
        }
        // Stopping first makes the alert restart from its beginning instead of playing over a
        // running one.
        alertFeedbacks?.StopFeedbacks();
        alertFeedbacks?.PlayFeedbacks();
        _isWorking = true;
    }

    private void OnDisabled()
    {
        if (!_isWorking) return;
        alertFeedbacks?.StopFeedbacks();
        failFeedbacks?.PlayFeedbacks();
        _isWorking = false;
    }
}
