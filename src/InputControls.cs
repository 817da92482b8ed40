/// <summary>
/// The Rewired action ids of the King's controls.
/// </summary>
public static class InputControls
{
    /// <summary>The left action button, which holds the heal.</summary>
    public const int L_Action = 9;
}
