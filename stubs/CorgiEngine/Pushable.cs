// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Pushable: marks an object that characters can
// push; it is switched off while unseen.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Pushable : MonoBehaviour
    {
    }
}
