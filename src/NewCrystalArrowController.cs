using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The King's crystal arrow: each one is listed in CrystalArrows while it is enabled, for what reacts
/// to the arrows nearby.
/// </summary>
public class NewCrystalArrowController : MonoBehaviour
{
    private static readonly List<NewCrystalArrowController> crystalArrows = new List<NewCrystalArrowController>();

    public static IEnumerable<NewCrystalArrowController> CrystalArrows => crystalArrows;

    private void OnEnable()
    {
        crystalArrows.Add(this);
    }

    private void OnDisable()
    {
        crystalArrows.Remove(this);
    }
}
