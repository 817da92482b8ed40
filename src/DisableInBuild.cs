/*
 * Deactivates its own GameObject on Awake, in every case.
 */
using UnityEngine;

public class DisableInBuild : MonoBehaviour
{
    private void Awake() {
        gameObject.SetActive(false);
    }
}
