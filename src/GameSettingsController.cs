using UnityEngine;

/// <summary>
/// The game settings menu. While its language list is open, Cancel closes the list rather than the
/// menu.
/// </summary>
public class GameSettingsController : MonoBehaviour
{
    public static bool PressedLanguageStatic;
}
