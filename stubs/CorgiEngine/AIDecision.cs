// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.AIDecision: what a brain's transition asks,
// each frame while its state is the current one; it is told when its state is entered. Its brain
// gives it itself and readies it (Initialization) at the brain's Start.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public abstract class AIDecision : MonoBehaviour
    {
        protected AIBrain _brain;

        public virtual void Initialization() { }

        public abstract bool Decide();

        public virtual void OnEnterState() { }

        internal void Initialize(AIBrain brain)
        {
            _brain = brain;
            Initialization();
        }
    }
}
