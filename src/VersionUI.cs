/*
 * Writes Application.version into the assigned text once in Awake, doing nothing when no text is
 * assigned.
 */
using TMPro;
using UnityEngine;

public class VersionUI : MonoBehaviour {
    [SerializeField] private TMP_Text versionText;
    
    // ----------------------------------------
    // Methods
    // ----------------------------------------
    
    private void Awake() {
        if(versionText != null) {
            versionText.text = Application.version;
        }
    }
}
