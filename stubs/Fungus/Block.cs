// Stand-in for Fungus's Fungus.Block: a named list of commands, a component of the flowchart's
// object; executing it runs the commands in order, each going on when the one before continues.
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour
    {
        public string BlockName;
        public List<Command> CommandList = new List<Command>();

        private int _current = -1;

        public bool IsExecuting() => _current >= 0;

        internal void Execute()
        {
            _current = -1;
            RunNext();
        }

        internal void RunNext()
        {
            _current++;
            if (_current >= CommandList.Count)
            {
                _current = -1;
                return;
            }
            CommandList[_current].ParentBlock = this;
            CommandList[_current].OnEnter();
        }
    }
}
