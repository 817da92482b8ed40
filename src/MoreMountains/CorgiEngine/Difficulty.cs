namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The difficulty chosen for a save slot; saved under "difficulty".
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard
    }
}
