/*
 * Hides the target gameobject one second after this object's renderer leaves every camera. When
 * the renderer comes back, the target is shown again at once.
 */
using UnityEngine;

public class VisibleOnCamera : MonoBehaviour
{
    public GameObject gameobject;

    private void OnBecameInvisible()
    {
        Invoke(nameof(deactivate), 1f);
    }

    private void OnBecameVisible()
    {
        // CancelInvoke with no arguments drops every pending Invoke on this component, so a return
        // within the second keeps the target active.
        CancelInvoke(); 
        gameobject.SetActive(true);
    }

    private void deactivate()
    {
        gameobject.SetActive(false);
    }
}
