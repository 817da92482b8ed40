/*
 * Swaps on-screen button prompts between keyboard, PlayStation and Xbox sprite sets to match the
 * input device. Start reads once whether the game manager forces a controller type. Each Update
 * then picks a set from the forced flags or from Rewired's last active controller type and name.
 * The three loaded flags record which set is showing, so objects are toggled only when the choice
 * changes.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Rewired;
    
public class PrompButtonIconChange : MonoBehaviour
{
    private int playerID = 0;
    private Rewired.Player player;
    
    private bool keyboardLoaded = false;
    private bool playstationLoaded = false;
    private bool xboxLoaded = false;

    public GameObject[] xboxSpriteList;
    public GameObject[] playstationSpriteList;
    public GameObject[] keyboardSpriteList;

    private bool controllerForced;
    
    void Start()
    {
        // Read once; later changes to the forced setting are not seen by this component.
        controllerForced = MoreMountains.Tools.PersistentSingleton<MoreMountains.CorgiEngine.GameManager>.Instance.CheckIfControllerForced();
    }
    
    // Update is called once per frame
    void Update()
    {
        ControllerType lastcontroller = ReInput.controllers.GetLastActiveControllerType();
        Controller lastActiveController = ReInput.controllers.GetLastActiveController();
        
        // Keyboard is checked first: forced keyboard, or unforced with last input from keyboard or
        // mouse. && binds tighter than ||, so each side is a complete condition.
        if (controllerForced && GameManager.Instance.forceKeyboard ||
            !controllerForced && (lastcontroller.Equals(ControllerType.Keyboard) || 
            lastcontroller.Equals(ControllerType.Mouse)))
        {
            // The loaded flag limits the toggling to one pass per switch.
            if (!keyboardLoaded)
            {
                foreach (GameObject g in xboxSpriteList)
                {
                    g.SetActive(false);
                }
                foreach (GameObject g in keyboardSpriteList)
                {
                    g.SetActive(true);
                }
                foreach (GameObject g in playstationSpriteList)
                {
                    g.SetActive(false);
                }

                xboxLoaded = false;
                playstationLoaded = false;
                keyboardLoaded = true;
            }
        }
        else if (controllerForced && GameManager.Instance.forcePlaystation ||
                  !controllerForced && lastcontroller.Equals(ControllerType.Joystick)
                  && (lastActiveController.name =="Sony DualShock 4" || lastActiveController.name == "Sony DualSense"))
            {
                if (!playstationLoaded)
                {
                    foreach (GameObject g in xboxSpriteList)
                    {
                        g.SetActive(false);
                    }
                    foreach (GameObject g in keyboardSpriteList)
                    {
                        g.SetActive(false);
                    }
                    foreach (GameObject g in playstationSpriteList)
                    {
                        g.SetActive(true);
                    }                
                    keyboardLoaded = false;
                    xboxLoaded = false;
                    playstationLoaded = true;
                }
            }
        else if (controllerForced && GameManager.Instance.forceXbox ||
                 !controllerForced && lastcontroller.Equals(ControllerType.Joystick) &&
                 !(lastActiveController.name =="Sony DualShock 4" || lastActiveController.name == "Sony DualSense"))
            {
                if (!xboxLoaded)
                {
                    foreach (GameObject g in xboxSpriteList)
                    {
                        g.SetActive(true);
                    }
                    foreach (GameObject g in keyboardSpriteList)
                    {
                        g.SetActive(false);
                    }
                    foreach (GameObject g in playstationSpriteList)
                    {
                        g.SetActive(false);
                    }
                    keyboardLoaded = false;
                    playstationLoaded = false;
                    xboxLoaded = true;
                }
            }
    }
}
