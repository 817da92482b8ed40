// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.AIState: a named state of a brain, its actions
// and its transitions.
using System;
using System.Collections.Generic;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class AIState
    {
        public string StateName;
        public List<AIAction> Actions = new List<AIAction>();
        public List<AITransition> Transitions = new List<AITransition>();
    }
}
