using UnityEngine;

/// <summary>
/// The skull slime. Its detector calls action() on each frame it sees the King; how the skull
/// answers is not among the game's scripts here, so action() starts nothing.
/// </summary>
public class SkullSlimeController : MonoBehaviour
{
    public void action() { }
}
