// Stand-in for Fungus's Fungus.Flowchart: the story's blocks of commands, components of its object;
// ExecuteBlock runs one by name.
using System.Linq;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        /// <summary>Runs the named block; false when the flowchart has no such block.</summary>
        public bool ExecuteBlock(string blockName)
        {
            Block block = GetComponents<Block>().FirstOrDefault(b => b.BlockName == blockName);
            if (block == null) return false;
            block.Execute();
            return true;
        }
    }
}
