// Stand-in for MoreMountains.Feedbacks.MMFeedbacks: a list of feedbacks played together. Here it
// counts its plays and stops and keeps whether it is playing; nothing is shown.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        public bool IsPlaying { get; protected set; }

        /// <summary>How many times it was played. // host side</summary>
        public int PlayCount { get; private set; }

        /// <summary>Readies the feedbacks for play.</summary>
        public virtual void Initialization() { }

        public virtual void PlayFeedbacks()
        {
            PlayCount++;
            IsPlaying = true;
        }

        /// <summary>Plays the feedbacks at a position.</summary>
        public virtual void PlayFeedbacks(Vector3 position) => PlayFeedbacks();

        public virtual void StopFeedbacks() => IsPlaying = false;
    }
}
