// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterGravity: the character's gravity
// ability and the gravity points it knows.
using System.Collections.Generic;

namespace MoreMountains.CorgiEngine
{
    public class CharacterGravity : CharacterAbility
    {
        public List<GravityPoint> GravityPoints = new List<GravityPoint>();
    }
}
