/*
 * Toggles the GameObject's active state. visible is the state the next switchState call applies,
 * and it is flipped after each call.
 */
using UnityEngine;

public class DissapearPlatform : MonoBehaviour
{
    public bool visible = true;

    private void Start()
    {
        switchState();
    }

    public void switchState()
    {
        if(visible)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        visible = !visible;
    }
}
