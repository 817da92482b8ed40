/*
 * Hides this sprite and enables the parent's circle collider once the linked enemy's health equals
 * 0.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class OpenBoxWhenEvent : MonoBehaviour
{
    public GameObject enemy;
    protected bool boxOpened = false;

    private void Update()
    {
        // The boxOpened flag makes the switch happen once instead of every frame.
        if (!boxOpened && enemy.GetComponent<Health>().CurrentHealth == 0)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponentInParent<CircleCollider2D>().enabled = true;
            boxOpened = true;
        }
    }
}
