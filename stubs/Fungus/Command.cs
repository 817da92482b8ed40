// Stand-in for Fungus's Fungus.Command: one step of a block. The block calls OnEnter; the command
// hands on to the block's next command with Continue.
using UnityEngine;

namespace Fungus
{
    public abstract class Command : MonoBehaviour
    {
        /// <summary>The block running this command.</summary>
        public Block ParentBlock { get; internal set; }

        public virtual void OnEnter() { }

        public virtual void Continue() => ParentBlock.RunNext();
    }
}
