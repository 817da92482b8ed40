/*
 * Swaps a live plant for its dead version. destroyVegetation shows the dead sprite and particles
 * and hides the live sprite. It turns the particles off again two seconds later and spawns a copy
 * of the sounds object at this position.
 */
using UnityEngine;

public class VegetationController : MonoBehaviour
{
    public GameObject deadSprite;
    public GameObject deadParticles;
    public GameObject liveSprite;
    public GameObject sounds;

    public void destroyVegetation()
    {
        deadParticles.SetActive(true);
        deadSprite.SetActive(true);
        liveSprite.SetActive(false);
        Invoke(nameof(deactivateParticles), 2f);
        // Each call spawns a new copy of sounds and queues another deactivation, so calling twice
        // gives two sound objects.
        Instantiate(sounds, transform.position, Quaternion.identity);
    }

    public void deactivateParticles()
    {
        deadParticles.SetActive(false);
    }
}
