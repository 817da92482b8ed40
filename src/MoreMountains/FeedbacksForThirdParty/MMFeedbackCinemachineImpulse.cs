using UnityEngine;
using Cinemachine;
using MoreMountains.Feedbacks;

namespace MoreMountains.FeedbacksForThirdParty
{
    /// <summary>
    /// This feedback lets you trigger a Cinemachine Impulse event. 
    /// You'll need a Cinemachine Impulse Listener on your camera for this to work.
    /// </summary>
    [AddComponentMenu("")]
    [FeedbackPath("Cinemachine/Impulse")]
    [FeedbackHelp("This feedback lets you trigger a Cinemachine Impulse event. You'll need a Cinemachine Impulse Listener on your camera for this to work.")]
    public class MMFeedbackCinemachineImpulse : MMFeedback
    {
        [Header("Cinemachine Impulse")]
        [CinemachineImpulseDefinitionProperty]
        public CinemachineImpulseDefinition m_ImpulseDefinition;
        /// <summary>
        /// Passed as the impulse velocity, which sets the direction and strength of the generated
        /// shake.
        /// </summary>
        public Vector3 Velocity;

        /// <summary>
        /// Triggers the impulse at the right time
        /// </summary>
        /// <param name="position"></param>
        /// <param name="attenuation"></param>
        protected override void CustomPlayFeedback(Vector3 position, float attenuation = 1.0f)
        {
            // An inactive feedback triggers nothing.
            if (Active)
            {
                // The event starts at the feedback position. Listeners respond according to the
                // impulse definition's settings.
                m_ImpulseDefinition.CreateEvent(position, Velocity);
            }
        }
    }
}
