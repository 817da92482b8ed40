/*
 * Potion pickup that adds a potion load only while below the maximum. Both the collision and the
 * trigger callbacks pick it when the contacting collider is named "The King".
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class PotionItem : MoreMountains.CorgiEngine.PickableItem
{
    protected override bool CheckIfPickable()
    {
        // The base pickable check is replaced here, so only the load count matters.
        return KingVariables._skillController.potionCurrentLoads < KingVariables._skillController.potionMaxLoads;
    }

    protected override void Pick()
    {
        KingVariables._skillController.potionCurrentLoads++;
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.collider.name == "The King")
        {
            // The collision path picks on every stay contact and does not check for a repeat
            // collider.
            _pickingCollider = other.collider;
            PickItem();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "The King")
        {
            // The trigger path skips a collider that has already been recorded, so the same
            // contact is not picked again.
            if (other == _pickingCollider)
            {
                return;
            }
            
            _pickingCollider = other;
            PickItem();
        }
    }
}
