using System;
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using MoreMountains.Feedbacks;
using UnityEngine.Rendering.PostProcessing;


public class PendulumMovement : MonoBehaviour
{
    #region Variables

    [SerializeField, MinMaxSlider(0, 100)] private Vector2 delayRandomRange = new Vector2(0, 100);

    [SerializeField, MinMax(0, 180)] private float maxAngleRange;

    [SerializeField] private float maxSpeed;

    [SerializeField] private float percentToChangeFeedback = .9f;
    [SerializeField] private bool isActiveFeedBacks = true;

    private bool _canMove;

    private float _random;

    #region Feedbacks

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks startFeedbacks;
    [SerializeField] private MMFeedbacks loopFeedbacks;
    [SerializeField] private MMFeedbacks endFeedbacks;
    private bool _canChangeFeedBack;

    #endregion

    #endregion

    #region API

    public bool IsActiveFeedBacks
    {
        get => isActiveFeedBacks;
        set => isActiveFeedBacks = value;
    }

    #endregion

    #region MonoBehavior

    IEnumerator Start()
    {
        // The same random value delays the swing and its looping cue and offsets the sine phase, so
        // pendulums placed together swing out of step.
        _random = UnityEngine.Random.Range(delayRandomRange.x, delayRandomRange.y);

        yield return new WaitForSeconds(_random);
        _canMove = true;

        if (isActiveFeedBacks) loopFeedbacks?.PlayFeedbacks();
    }

    private void Update()
    {
        if (!_canMove) return;

        // The angle stays between -maxAngleRange and +maxAngleRange degrees, and maxSpeed acts as
        // radians per second. For example, 30 and 2 give a full swing every π seconds, about 3.14.
        var zRotation = maxAngleRange * Mathf.Sin((Time.time + _random) * maxSpeed);

        // Near either end, where |angle| ≥ maxAngleRange × percentToChangeFeedback (27° for 30 and
        // 0.9), the loop cue stops. The end or start cue is chosen by comparing the new rotation's
        // quaternion z with the current one.
        if (isActiveFeedBacks)
        {
            ///Determine movement state
            if (loopFeedbacks && Math.Abs(zRotation) >= maxAngleRange * percentToChangeFeedback)
            {
                ////If it is being played a loopfeedback it should be stopped inmmty
                if (loopFeedbacks && loopFeedbacks.IsPlaying) loopFeedbacks?.StopFeedbacks();

                ////Check if we are going to the right
                if (endFeedbacks && !endFeedbacks.IsPlaying &&
                    Math.Abs(Quaternion.Euler(0, 0, zRotation).z) > Math.Abs(transform.localRotation.z))
                    endFeedbacks?.PlayFeedbacks();
                ////Check if we are going to the left
                else if (startFeedbacks && !startFeedbacks.IsPlaying &&
                         Math.Abs(Quaternion.Euler(0, 0, zRotation).z) < Math.Abs(transform.localRotation.z))
                    startFeedbacks?.PlayFeedbacks();
            }
            ////Reset all feedbacks to loop the loopfeedback
            else if (loopFeedbacks && !loopFeedbacks.IsPlaying)
            {
                // Back in the middle of the arc, both end cues are stopped before the loop cue
                // restarts.
                endFeedbacks?.StopFeedbacks();
                startFeedbacks?.StopFeedbacks();

                _canChangeFeedBack = true;

                loopFeedbacks?.PlayFeedbacks();
            }
        }

        // This is written after the feedback checks, so during those checks
        // transform.localRotation still holds last frame's angle.
        transform.localRotation = Quaternion.Euler(0, 0, zRotation);
    }

    #endregion
}
