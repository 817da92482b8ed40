// Stand-in for MoreMountains.Feedbacks.MMFeedbacks: a list of feedbacks played together. Here it
// counts its plays and stops, keeps whether it is playing, and plays each of its feedbacks at its
// position; nothing is shown.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        /// <summary>The feedbacks it plays, components beside it.</summary>
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();

        public bool IsPlaying { get; protected set; }

        /// <summary>How many times it was played. // host side</summary>
        public int PlayCount { get; private set; }

        /// <summary>Readies the feedbacks for play.</summary>
        public virtual void Initialization() { }

        public virtual void PlayFeedbacks() => PlayFeedbacks(transform.position);

        /// <summary>Plays the feedbacks at a position.</summary>
        public virtual void PlayFeedbacks(Vector3 position)
        {
            PlayCount++;
            IsPlaying = true;
            foreach (MMFeedback feedback in Feedbacks) feedback.Play(position);
        }

        public virtual void StopFeedbacks() => IsPlaying = false;
    }
}
