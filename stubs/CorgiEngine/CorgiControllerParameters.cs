// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiControllerParameters: the settings of a
// controller's movement.
using System;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class CorgiControllerParameters
    {
        /// <summary>Vertical acceleration, in units per second squared (negative pulls down).</summary>
        public float Gravity = -30f;
    }
}
