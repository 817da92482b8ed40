/*
 * Every frame rewrites the counter text as current over total secrets read from
 * GameManager.Instance, for example "3 / 10".
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class SecretsHUD : MonoBehaviour {
    [SerializeField] private TMP_Text secretsCounterText;

    // ----------------------------------------
    // Methods
    // ----------------------------------------
    
    // Update counter text using current secrets
    private void Update() {
        secretsCounterText.text = $"{GameManager.Instance.currentSecrets} / {GameManager.Instance.totalSecrets}";
    }
}
