// Stand-in for MoreMountains.Tools.MMStateMachine: the current and previous state of a character.
namespace MoreMountains.Tools
{
    public class MMStateMachine<T> where T : struct
    {
        public T CurrentState { get; protected set; }

        public T PreviousState { get; protected set; }

        public virtual void ChangeState(T newState)
        {
            if (newState.Equals(CurrentState)) return;
            PreviousState = CurrentState;
            CurrentState = newState;
        }

        /// <summary>
        /// Swaps the current and previous states, unlike the library's, which only sets
        /// CurrentState back to PreviousState.
        /// </summary>
        public virtual void RestorePreviousState()
        {
            T current = CurrentState;
            CurrentState = PreviousState;
            PreviousState = current;
        }
    }
}
