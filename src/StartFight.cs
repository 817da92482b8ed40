using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the start of a fight by activating a boss character.
/// </summary>
public class StartFight : MonoBehaviour {
    /// <summary>Reference to the boss character GameObject.</summary> 
    public GameObject bossAlexander;

    /// <see cref="OnTriggerEnter2D"/>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            StartCoroutine(StartAlexander());
        }
    }

    /// <summary>Coroutine that starts the boss at specific time.</summary>
    /// <returns>Wait until Alexander is started</returns>
    private IEnumerator StartAlexander() {
        // The collider is disabled before waiting so the player cannot trigger a second boss spawn
        // during the delay.
        GetComponent<BoxCollider2D>().enabled = false;
        // The boss appears eight seconds after entry, at this trigger's position.
        yield return new WaitForSeconds(8);
        Instantiate(bossAlexander, transform.position, Quaternion.identity);
    }
}
