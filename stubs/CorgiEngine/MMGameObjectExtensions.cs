// Stand-in for MoreMountains.Tools' GameObject extensions: MMGetComponentNoAlloc, GetComponent
// without the garbage.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMGameObjectExtensions
    {
        public static T MMGetComponentNoAlloc<T>(this GameObject gameObject) where T : Component => gameObject.GetComponent<T>();
    }
}
