// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.AITransition: a decision and the states to go
// to when it answers true or false.
using System;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class AITransition
    {
        public AIDecision Decision;
        public string TrueState;
        public string FalseState;
    }
}
