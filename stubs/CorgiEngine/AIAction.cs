// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.AIAction: what a brain's state does, each
// frame while it is the current state; it is told when its state is entered and left. Its brain
// gives it itself and readies it (Initialization) at the brain's Start.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public abstract class AIAction : MonoBehaviour
    {
        protected AIBrain _brain;

        protected virtual void Initialization() { }

        public abstract void PerformAction();

        public virtual void OnEnterState() { }

        public virtual void OnExitState() { }

        internal void Initialize(AIBrain brain)
        {
            _brain = brain;
            Initialization();
        }
    }
}
