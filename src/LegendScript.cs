/*
 * Shows the button prompt sprites that match the player's current input device. Each frame it
 * reads Rewired's last active controller type and controller. If Start found a forced controller
 * in GameManager, it reads the forceKeyboard, forcePlaystation and forceXbox flags instead. The
 * first matching branch shows its own sprite list and hides the other lists, and the loaded flags
 * make that swap run only when the chosen device changes. The Switch sprites are hidden by every
 * branch and never shown.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired.Components;
using Rewired;
using UnityEngine;

public class LegendScript : MonoBehaviour
{
    private int playerID;
    private Player player;
    bool keyboardLoaded;
    bool playstationLoaded;
    bool xboxLoaded;
    bool switchLoaded;
    
    public GameObject[] xboxSpriteList;
    public GameObject[] playstationSpriteList;
    public GameObject[] keyboardSpriteList;
    public GameObject[] switchSpriteList;

    /// <summary>
    /// Read once in Start, so a forcing change made later is not seen by this component.
    /// </summary>
    bool controllerForced;

    private void Start()
    {
        controllerForced = GameManager.Instance.CheckIfControllerForced();
    }

    void Update()
    {
        ControllerType activeControllerType = ReInput.controllers.GetLastActiveControllerType();
        Controller activeController = ReInput.controllers.GetLastActiveController();

        //KEYBOARD
        if ((controllerForced && GameManager.Instance.forceKeyboard) ||
            (!controllerForced && (activeControllerType.Equals(ControllerType.Keyboard) ||
                                   activeControllerType.Equals(ControllerType.Mouse))))
        {
            // If forcing is on with several flags set, keyboard wins because it is tested first;
            // if no branch matches at all, for example forcing with no flag set, the sprites stay
            // as they were.
            if (!keyboardLoaded)
            {
                foreach (var sprite in xboxSpriteList)
                {
                    // The null check skips empty or destroyed entries in the arrays.
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in keyboardSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(true);
                    }
                }

                foreach (var sprite in playstationSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in switchSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                // Clearing the other flags lets a later device change redo its swap: keyboard,
                // then pad, then keyboard again re-shows the keyboard sprites, because the pad
                // branch cleared keyboardLoaded.
                xboxLoaded = false;
                playstationLoaded = false;
                switchLoaded = false;
                keyboardLoaded = true;
            }
        }

        //PLAYSTATION
        else if ((controllerForced && GameManager.Instance.forcePlaystation) ||
                 (!controllerForced && activeControllerType.Equals(ControllerType.Joystick) &&
                  (activeController.name == "Sony DualShock 4" || activeController.name == "Sony DualSense" || activeController.name == "Unknown Controller")))
        {
            //loadOnce
            if (!playstationLoaded)
            {
                // A joystick named "Unknown Controller" also meets the Xbox test, which excludes
                // only the two Sony names; it lands here because this branch is tested first.
                foreach (var sprite in xboxSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in keyboardSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in playstationSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(true);
                    }
                }

                foreach (var sprite in switchSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                keyboardLoaded = false;
                xboxLoaded = false;
                switchLoaded = false;
                playstationLoaded = true;
            }
        }
        //XBOX
        else if ((controllerForced && GameManager.Instance.forceXbox) ||
                 (!controllerForced && activeControllerType.Equals(ControllerType.Joystick) && activeController.name != "Sony DualShock 4" && activeController.name != "Sony DualSense"))
        {
            //loadOnce
            if (!xboxLoaded)
            {
                foreach (var sprite in xboxSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(true);
                    }
                }

                foreach (var sprite in keyboardSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in playstationSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                foreach (var sprite in switchSpriteList)
                {
                    if (sprite)
                    {
                        sprite.SetActive(false);
                    }
                }

                keyboardLoaded = false;
                playstationLoaded = false;
                switchLoaded = false;
                xboxLoaded = true;
            }
        }
    }
}
