/*
 * Plays the bow's aim, shot, action and change feedbacks and turns ambient and sound-effect audio
 * down while aiming. StartAim and CancelAim share one active flag, so a second StartAim does
 * nothing until CancelAim runs, and the reverse. The power variant is used only when it is
 * requested and aimPowerFeedback is assigned. Both getters check that same field, so the shot
 * feedback always matches the aim feedback that was chosen.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using static Scripts.Patterns.StateMachine;

public class Bow : MonoBehaviour
{
    [SerializeField]
    private MMFeedbacks aimFeedback;
    [SerializeField]
    private MMFeedbacks aimPowerFeedback;
    [SerializeField]
    private MMFeedbacks shotFeedback;
    [SerializeField]
    private MMFeedbacks shotPowerFeedback;
    [SerializeField]
    private MMFeedbacks actionFeedback;
    [SerializeField]
    private MMFeedbacks actionEndFeedback;
    [SerializeField]
    private MMFeedbacks changeFeedback;

    private bool _isActive;

    public void StartAim(bool powerFeedback)
    {
        if (_isActive) return;

        _isActive = true;
        
        // Unity object truthiness: an unassigned aimPowerFeedback sends a power request down the
        // normal aim path.
        if (powerFeedback && aimPowerFeedback)
        {
            aimPowerFeedback?.PlayFeedbacks();
            
            // Power aim leaves audio at the same scale values that CancelAim restores.
            AudioManager.Instance.ScaleAmbient(1, -1);
            AudioManager.Instance.ScaleSfx(1, -1);
        }
        else
        {
            aimFeedback?.PlayFeedbacks();
            
            // Normal aim turns ambient and effects down with .2f arguments until CancelAim sets
            // them back.
            AudioManager.Instance.ScaleAmbient(.2f, .2f);
            AudioManager.Instance.ScaleSfx(.2f, .2f);
        }
    }

    public void CancelAim(bool powerFeedback)
    {
        if (!_isActive) return;
        
        _isActive = false;

        // Callers must pass the same flag they gave StartAim, or the wrong feedback is stopped.
        if (powerFeedback && aimPowerFeedback)
            aimPowerFeedback?.StopFeedbacks();
        else
            aimFeedback?.StopFeedbacks();
        
        AudioManager.Instance.ScaleAmbient(1, -1);
        AudioManager.Instance.ScaleSfx(1, -1);
    }

    public MMFeedbacks AimFeedback(bool powerFeedback)
    {
        return powerFeedback && aimPowerFeedback ? aimPowerFeedback : aimFeedback;
    }

    public MMFeedbacks ShotFeedback(bool powerFeedback)
    {
        // This checks aimPowerFeedback, not shotPowerFeedback, so the shot choice follows the aim
        // choice.
        return powerFeedback && aimPowerFeedback ? shotPowerFeedback : shotFeedback;
    }

    public MMFeedbacks ActionFeedback => actionFeedback;
    public MMFeedbacks ActionEndFeedback => actionEndFeedback;
    public MMFeedbacks ChangeFeedback => changeFeedback;
}
