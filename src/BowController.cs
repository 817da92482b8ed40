using UnityEngine;

/// <summary>
/// The King's bow; while he aims, the heal can't be cast.
/// </summary>
public class BowController : MonoBehaviour
{
    /// <summary>Whether the crystal (teleport) arrow may be shot.</summary>
    public bool crystalArrowPermitted;

    public bool IsAiming { get; private set; }

    /// <summary>Arrows fired by one shot.</summary>
    public int ShotAmount { get; set; } = 1;
}
