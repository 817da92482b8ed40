using TMPro;
using UnityEngine;

/// <summary>
/// The graphics options menu. While its resolution or frame-limit list is open, Cancel closes the
/// list rather than the menu.
/// </summary>
public class GraphicOptionsController : MonoBehaviour
{
    public static bool PressedResolutionsStatic;
    public static bool PressedFPSLimitStatic;

    /// <summary>The label of the render scale option.</summary>
    public TMP_Text _renderScaleNumber;
}
