using UnityEngine;

/// <summary>
/// Holds only two inspector flags and has no behaviour of its own.
/// </summary>
public class OracleMaskController : MonoBehaviour
{
    /// <summary>
    /// If a GameObject is visible when inside the mask and won't be visible outside the mask, you need to set it to true
    /// </summary>
    public bool visibleInsideMask;

    /// <summary>
    /// If a GameObject is visible outside the mask and won't be visible inside the mask, you need to set it to true
    /// </summary>
    public bool visibleOutsideMask;
}
