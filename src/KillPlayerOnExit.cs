/*
 * Kills the King when he leaves a box centered on this object's position plus an offset. The box
 * is fixed at Start, so moving the object later does not move it. While the King is alive and
 * outside the box, damage is applied every frame.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class KillPlayerOnExit : MonoBehaviour
{
    [SerializeField]
    private Vector2 killZoneSize = Vector2.one;
    [SerializeField]
    private Vector2 killZoneOffset = Vector2.zero;

    private Vector2 _realPos;
    private Vector2 _realDistance;
    private Transform _kingTransform;
    private Health _kingHealth;

    private void Start()
    {
        _realPos = (Vector2) transform.position + killZoneOffset;
        // Half extents. Example: a size of (10, 4) allows 5 units sideways and 2 units up or down.
        _realDistance = killZoneSize / 2;
        _kingTransform = KingVariables._theKing.transform;
        _kingHealth = KingVariables._health;
    }

    private void Update()
    {
        // Once the King is dead, the damage stops.
        if (!_kingHealth.IsAlive)
            return;

        Vector2 kingPos = _kingTransform.position;
        if (Mathf.Abs(_realPos.x - kingPos.x) > _realDistance.x || Mathf.Abs(_realPos.y - kingPos.y) > _realDistance.y)
        {
            KingVariables._health.Damage(1000, gameObject, 2f, 2f, false);
        }
    }
}
