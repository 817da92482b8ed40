// Stand-in for Cinemachine's Cinemachine.CinemachineImpulseDefinition: the settings of an impulse
// signal; CreateEvent raises an event of it on the impulse manager.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public class CinemachineImpulseDefinition
    {
        /// <summary>Raises an impulse at the position; the velocity gives its direction and strength.</summary>
        public void CreateEvent(Vector3 position, Vector3 velocity) =>
            CinemachineImpulseManager.Instance.AddImpulseEvent(new CinemachineImpulseManager.ImpulseEvent(position, velocity));
    }
}
