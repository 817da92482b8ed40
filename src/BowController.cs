using UnityEngine;

/// <summary>
/// The King's bow; while he aims, the heal can't be cast.
/// </summary>
public class BowController : MonoBehaviour
{
    public bool IsAiming { get; private set; }
}
