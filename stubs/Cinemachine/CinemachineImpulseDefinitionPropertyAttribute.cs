// Stand-in for Cinemachine's Cinemachine.CinemachineImpulseDefinitionPropertyAttribute: draws an
// impulse definition in the inspector; no effect at run time.
using System;

namespace Cinemachine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CinemachineImpulseDefinitionPropertyAttribute : Attribute
    {
    }
}
