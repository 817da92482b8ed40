using UnityEngine;

/// <summary>
/// A room of the undersea moving-rooms puzzle, a child of its UnderSeaPuzzle, which collects them.
/// </summary>
public class MovingRoom : MonoBehaviour
{
}
