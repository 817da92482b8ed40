/*
 * While the player stays in the trigger, the dark portal is disabled. After the player leaves, its
 * allowed flag is set back from the saved "HaveDarkPortal" value (default false) after 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DarkPortalDeniedZone : MonoBehaviour
{
    private Coroutine _exitCoroutine;

    private void OnTriggerStay2D(Collider2D other) {
        if(!other.CompareTag("Player"))
            return;

        // Cancels a pending restore, so leaving and quickly re-entering keeps the portal disabled.
        if(_exitCoroutine != null) {
            StopCoroutine(_exitCoroutine);
            _exitCoroutine = null;
        }

        KingVariables._skillController.darkPortalAllowed = false;
    }
    
    private void OnTriggerExit2D(Collider2D other) {
        if(!other.CompareTag("Player"))
            return;
        
        _exitCoroutine = StartCoroutine(ExitZoneDelayed());
    }
    
    private IEnumerator ExitZoneDelayed() {
        yield return new WaitForSeconds(0.1f);
        KingVariables._skillController.darkPortalAllowed = ESAsync.Load("HaveDarkPortal", false);
    }
}
