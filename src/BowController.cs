using UnityEngine;

/// <summary>
/// The King's bow; while he aims, the heal can't be cast.
/// </summary>
public class BowController : MonoBehaviour
{
    /// <summary>Whether the crystal (teleport) arrow may be shot.</summary>
    public bool crystalArrowPermitted;

    public bool IsAiming { get; set; }

    /// <summary>Arrows fired by one shot.</summary>
    public int ShotAmount { get; set; } = 1;

    /// <summary>The arrow chosen: 0 can turn dark, 1 can turn ghost.</summary>
    public int SelectedArrowIndex;

    /// <summary>Whether the next arrow is a blood arrow, and whether one is being taken.</summary>
    public bool BloodArrow;
    public bool _gettingBloodArrow;

    public bool CanUseDarkArrow;

    /// <summary>True while the King is in the dark, where no arrow shows.</summary>
    public bool InsideDark;

    /// <summary>The recharge of each arrow slot, 1 when recharged.</summary>
    public float[] CoolDowns = new float[0];

    /// <summary>What the King's minion follows.</summary>
    public GameObject minionTarget { get; set; }

    /// <summary>Switches between the normal arrow and the crystal one.</summary>
    public void SwitchArrow()
    {
        crystalArrowPermitted = !crystalArrowPermitted;
    }
}
