// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.GravityPoint: a point that pulls characters
// within its distance of effect.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class GravityPoint : MonoBehaviour
    {
        public float DistanceOfEffect = 5f;
    }
}
