// Stand-in for UnityEngine.CustomYieldInstruction: a wait that lasts while keepWaiting is true,
// checked each frame after Update.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }
}
