/*
 * Toggles a DamageOnTouch component while a Player-tagged collider stays in this ring's trigger.
 * It turns damage on when any corner of the king's box collider lies beyond the ring's world
 * radius minus a border margin. CheckInsideBorder runs the same corner test on any collider, and
 * both tests share one corner buffer.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class QueenBossLightRing : MonoBehaviour
{
    [SerializeField]
    private float borderSize;

    private DamageOnTouch _killPlayerOnTouch;
    private CircleCollider2D _collider2D;

    private void Awake()
    {
        _killPlayerOnTouch = GetComponent<DamageOnTouch>();
        _collider2D = GetComponent<CircleCollider2D>();
    }

    void Start()
    {
        // Damage starts off, so touching the ring does nothing until OnTriggerStay2D finds a
        // corner past the border.
        _killPlayerOnTouch.enabled = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Corners come from the king's box collider, not from other, so the test follows that
        // collider whichever Player-tagged collider raised the event.
        ColliderExtensions.GetCorners(KingVariables._boxCollider2D.bounds, KingVariables._theKing.transform, _corners);

        // World radius minus margin: with lossyScale.x 2, radius 0.5 and borderSize 0.1, corners
        // farther than 0.9 from the center count as outside.
        var borderDistance = transform.lossyScale.x * _collider2D.radius - borderSize;

        var killKingOnTouch = false;

        foreach (var corner in _corners)
        {
            if (Vector2.Distance(transform.position, corner) > borderDistance)
            {
                killKingOnTouch = true;
                break;
            }
        }

        _killPlayerOnTouch.enabled = killKingOnTouch;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;

        _killPlayerOnTouch.enabled = false;
    }

    public bool CheckInsideBorder(Collider2D incomingCollider)
    {
        ColliderExtensions.GetCorners(incomingCollider.bounds, incomingCollider.transform, _corners);

        // Half the x scale stands in for the radius here, so this agrees with the trigger test
        // only when the collider radius is 0.5.
        var borderDistance = transform.lossyScale.x / 2 - borderSize;

        var isOut = false;

        foreach (var corner in _corners)
        {
            if (Vector2.Distance(transform.position, corner) > borderDistance)
            {
                isOut = true;
                break;
            }
        }

        // True when at least one corner lies past the border, false when all four are within it.
        return isOut;
    }

    /// <summary>
    /// Both corner tests overwrite this buffer on every call, so no result is kept between calls.
    /// </summary>
    private readonly Vector2[] _corners = new Vector2[4];
}
