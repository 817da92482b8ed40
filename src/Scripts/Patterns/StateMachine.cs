namespace Scripts.Patterns
{
    /// <summary>
    /// The game's state-machine pattern; Bow names it (using static) but uses none of its members.
    /// </summary>
    public class StateMachine
    {
    }
}
