// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterGravity: the character's gravity
// ability, the gravity points it knows and the angle its gravity is turned to (kept; the plain
// controller pulls down).
using System.Collections.Generic;

namespace MoreMountains.CorgiEngine
{
    public class CharacterGravity : CharacterAbility
    {
        public List<GravityPoint> GravityPoints = new List<GravityPoint>();

        /// <summary>Degrees from down, counter-clockwise.</summary>
        public float GravityAngle { get; protected set; }

        public virtual void SetGravityAngle(float newAngle) => GravityAngle = newAngle;
    }
}
