// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.AIBrain: a collection of states, each with its
// actions and transitions. At Start it gives each action and decision of its states the brain and
// readies it, then enters the first state. Each frame, while BrainActive, the current state performs
// its actions, then each of its transitions asks its decision and goes to the TrueState or the
// FalseState that answer names (an empty name stays). Leaving a state tells its actions; entering one
// tells its actions and decisions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class AIBrain : MonoBehaviour
    {
        public List<AIState> States = new List<AIState>();
        public bool BrainActive = true;

        /// <summary>What the brain is after, set by its decisions.</summary>
        public Transform Target;

        public AIState CurrentState { get; protected set; }

        protected virtual void Start()
        {
            foreach (AIAction action in States.SelectMany(s => s.Actions).Distinct()) action.Initialize(this);
            foreach (AIDecision decision in States.SelectMany(s => s.Transitions).Select(t => t.Decision).Distinct()) decision.Initialize(this);
            if (States.Count == 0) return;
            CurrentState = States[0];
            Enter(CurrentState);
        }

        protected virtual void Update()
        {
            if (!BrainActive || CurrentState == null) return;
            foreach (AIAction action in CurrentState.Actions) action.PerformAction();
            AIState state = CurrentState;
            foreach (AITransition transition in state.Transitions)
            {
                TransitionToState(transition.Decision.Decide() ? transition.TrueState : transition.FalseState);
                if (CurrentState != state) break;
            }
        }

        public virtual void TransitionToState(string newStateName)
        {
            if (string.IsNullOrEmpty(newStateName)) return;
            AIState newState = States.Find(s => s.StateName == newStateName);
            if (newState == null || newState == CurrentState) return;
            foreach (AIAction action in CurrentState.Actions) action.OnExitState();
            CurrentState = newState;
            Enter(newState);
        }

        private static void Enter(AIState state)
        {
            foreach (AIAction action in state.Actions) action.OnEnterState();
            foreach (AITransition transition in state.Transitions) transition.Decision.OnEnterState();
        }
    }
}
