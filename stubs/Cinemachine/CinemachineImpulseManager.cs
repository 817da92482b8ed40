// Stand-in for Cinemachine's Cinemachine.CinemachineImpulseManager, a plain holder: the one manager
// of the impulse events, which keeps the events raised; no listening camera shakes here.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseManager
    {
        private static CinemachineImpulseManager instance;

        private readonly List<ImpulseEvent> events = new List<ImpulseEvent>();

        public static CinemachineImpulseManager Instance => instance ??= new CinemachineImpulseManager();

        /// <summary>The events raised, in order. // host side</summary>
        public IReadOnlyList<ImpulseEvent> Events => events;

        public void AddImpulseEvent(ImpulseEvent e) => events.Add(e);

        /// <summary>One impulse: where it starts and the velocity that orients and scales its signal.</summary>
        public class ImpulseEvent
        {
            public Vector3 m_Position;

            internal ImpulseEvent(Vector3 position, Vector3 velocity)
            {
                m_Position = position;
                Velocity = velocity;
            }

            /// <summary>The velocity it was raised with. // host side</summary>
            public Vector3 Velocity { get; }
        }
    }
}
