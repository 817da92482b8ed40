/*
 * Until the door is opened, checks each frame for objects with the given tag and, when none
 * remain, resets the MovingPlatform's end-reached state once.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class OpenDoorWhenEnemyDies : MonoBehaviour
{
    public string enemiesTag;

    public bool doorOpened;

    MovingPlatform movingPlatform;

    private void Start()
    {
        movingPlatform = GetComponent<MovingPlatform>();
    }

    private void Update()
    {
        if (!doorOpened)
        {
            // This tag search runs every frame until doorOpened is set; setting doorOpened in the
            // inspector skips the check entirely.
            var enemies = GameObject.FindGameObjectsWithTag(enemiesTag);
            if (enemies.Length == 0)
            {
                movingPlatform.ResetEndReached();
                doorOpened = true;
            }

        }
    }
}
