/*
 * Each frame, chooses the sprite sheet a TextMeshPro text uses for control icons. The choice
 * follows either the forced device set in GameManager or the last active Rewired controller. The
 * three loaded flags make each sheet assignment happen once per change of device rather than every
 * frame.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// Manages the sprites for each control of each joystick and the keyboard
/// </summary>
public class TMP_ChangeIcon : MonoBehaviour {

    // Reference to the ID and player
    private int playerID;
    private Player player;

    // bools to manage state
    private bool keyboardLoaded;
    private bool playstationLoaded;
    private bool xboxLoaded;

    /// Reference to the TMP
    TextMeshProUGUI TMP;

    // Sprites
    public TMP_SpriteAsset keyboardSheet;
    public TMP_SpriteAsset xboxSheet;
    public TMP_SpriteAsset playstationSheet;
    public TMP_SpriteAsset switchSheet;

    // Config values
    private bool controllerForced = false;

    /// <see cref="MonoBehaviour.Start"/>
    public void Start() {
        TMP = GetComponent<TextMeshProUGUI>();
        // Read once here, so later changes to the forced setting are not seen by this component.
        controllerForced = PersistentSingleton<GameManager>.Instance.CheckIfControllerForced();
    }

    /// <see cref="MonoBehaviour.Update"/>
    void Update() {
        // Without a TextMeshProUGUI on this object, Update does nothing.
        if (TMP) {
            ControllerType type = ReInput.controllers.GetLastActiveControllerType();
            Controller controller = ReInput.controllers.GetLastActiveController();
            if ((controllerForced && PersistentSingleton<GameManager>.Instance.forceKeyboard) || (!controllerForced && (type.Equals(ControllerType.Keyboard) || type.Equals(ControllerType.Mouse)))) {
                // Setting one flag clears the other two. A switch from keyboard to joystick and
                // back therefore assigns the keyboard sheet again.
                if (!keyboardLoaded) {
                    TMP.spriteAsset = keyboardSheet;
                    xboxLoaded = false;
                    playstationLoaded = false;
                    keyboardLoaded = true;
                }
            } else if ((controllerForced && PersistentSingleton<GameManager>.Instance.forcePlaystation) || (!controllerForced && type.Equals(ControllerType.Joystick) && (controller.name == "Sony DualShock 4" || controller.name == "Sony DualSense"))) {
                // PlayStation icons are used only for joysticks named exactly "Sony DualShock 4"
                // or "Sony DualSense". Any other joystick falls through to the Xbox sheet. When
                // forced but no force flag is set, no branch matches and the sheet stays as it is.
                if (!playstationLoaded) {
                    TMP.spriteAsset = playstationSheet;
                    keyboardLoaded = false;
                    xboxLoaded = false;
                    playstationLoaded = true;
                }
            } else if ((controllerForced && PersistentSingleton<GameManager>.Instance.forceXbox) || (!controllerForced && type.Equals(ControllerType.Joystick) && controller.name != "Sony DualShock 4" && controller.name != "Sony DualSense")) {
                if (!xboxLoaded) {
                    TMP.spriteAsset = xboxSheet;
                    keyboardLoaded = false;
                    playstationLoaded = false;
                    xboxLoaded = true;
                }
            }
        }
    }
}
