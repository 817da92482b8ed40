// Stand-in for Fungus's Fungus.Flowchart: the story's blocks of commands and its variables,
// components of its object; ExecuteBlock runs one by name, and the variables are set by key (a
// missing one is left alone).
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

        public void SetBooleanVariable(string key, bool value)
        {
            BooleanVariable variable = GetComponents<BooleanVariable>().FirstOrDefault(v => v.Key == key);
            if (variable != null) variable.Value = value;
        }

        public void SetIntegerVariable(string key, int value)
        {
            IntegerVariable variable = GetComponents<IntegerVariable>().FirstOrDefault(v => v.Key == key);
            if (variable != null) variable.Value = value;
        }
    }
}
