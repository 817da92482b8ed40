// Stand-in for Fungus's Fungus.Variable: a flowchart's variable, a component of the flowchart's
// object.
using UnityEngine;

namespace Fungus
{
    public abstract class Variable : MonoBehaviour
    {
        public string Key;
    }
}
