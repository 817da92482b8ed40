/*
 * Turns the parent once to face the first collider that enters this trigger, aiming at that
 * collider's BoxCollider2D offset point.
 */
using System;
using UnityEngine;

public class FollowArrowController : MonoBehaviour
{
    private bool alreadyDetected = false;

    private void Start() { }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (alreadyDetected)
        {
            return;
        }
        alreadyDetected = true;
        Transform lookingAt = transform.parent;
        Vector3 arrowPos;
        Vector3 enemyPos;

        arrowPos = lookingAt.transform.position;
        enemyPos = other.transform.position;
        // Atan2 of arrow minus target points away from the target, so 180 is added: a target
        // straight to the right gives 180 + 180, facing +x.
        double rot = Math.Atan2(arrowPos.y - (enemyPos.y + other.GetComponent<BoxCollider2D>().offset.y), arrowPos.x - (enemyPos.x + other.GetComponent<BoxCollider2D>().offset.x)) * (180.0 / Math.PI);
        lookingAt.transform.rotation = Quaternion.Euler(0, 0, (float)rot + 180);
    }
}
