/*
 * Pulls a rigidbody item toward the nearest gravity point in the list held by
 * KingVariables._characterGravity. Update picks that point, and while one is in range it turns off
 * the body's own gravity and computes a unit direction toward it. FixedUpdate then applies a force
 * along that direction. When no point is in range, the gravity scale saved in Start is restored
 * and no extra force is added.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class ItemGravity : MonoBehaviour
{
    Rigidbody2D _rb2d;
    protected GravityPoint _closestGravityPoint;
    protected GravityPoint _lastGravityPoint;
    protected GravityPoint _newGravityPoint;
    protected Vector2 _gravityPointDirection = Vector2.zero;
    private Vector3 _dir;
    private float _initialGravityScale;
    
    public GravityPoint ClosestGravityPoint { get { return _closestGravityPoint; } }

    private void Start()
    {
        _rb2d = GetComponent<Rigidbody2D>();
        _initialGravityScale = _rb2d.gravityScale;
    }

    void Update()
    {
        ComputeGravityPoints();
    }

    void FixedUpdate()
    {
        if (_closestGravityPoint != null)
        {
            // _dir has length 1, so each physics step pushes with a force of 60; the value stays
            // after the point leaves range, but this check keeps it from being applied then.
            _rb2d.AddForce(_dir * 60);
        }
    }
    
    /// <summary>
    /// Returns the nearest non-null point whose DistanceOfEffect reaches this object, or null when
    /// the list is empty or no point is in range. Squared distance ranks the points and plain
    /// distance checks the range; on a tie the earlier point in the list wins because the
    /// comparison is strict.
    /// </summary>
    protected virtual GravityPoint GetClosestGravityPoint()
    {
        if (KingVariables._characterGravity.GravityPoints.Count == 0)
        {
            return null;
        }

        GravityPoint closest = null;
        float minDistance = float.PositiveInfinity;
        Vector3 characterPosition = transform.position;
        foreach (GravityPoint point in KingVariables._characterGravity.GravityPoints)
        {
            if (point == null)
            {
                continue;
            }

            Vector3 wayToPoint = point.transform.position - characterPosition;
            float distanceToGravityCenter = wayToPoint.sqrMagnitude;
            if (wayToPoint.magnitude > point.DistanceOfEffect)
            {
                continue;
            }

            if (distanceToGravityCenter < minDistance)
            {
                minDistance = distanceToGravityCenter;
                closest = point;
            }
        }

        return closest;
    }
    
    protected virtual void ComputeGravityPoints()
    {
        _closestGravityPoint = GetClosestGravityPoint();

        if (_closestGravityPoint != null)
        {
            // Normal gravity is off while a point is in range, and restored once none is.
            _rb2d.gravityScale = 0f;

            // _lastGravityPoint is cleared at the end of every pass below, so here it is null and
            // both this line and the check that follows pick _closestGravityPoint.
            _newGravityPoint = _lastGravityPoint == null ? _closestGravityPoint : _lastGravityPoint;

            //if there are 2 gravity points, compute the closest
            if ((_lastGravityPoint != _closestGravityPoint && _lastGravityPoint != null) || _lastGravityPoint == null)
            {
                _newGravityPoint = _closestGravityPoint;
            }

            _gravityPointDirection = (_newGravityPoint.transform.position - transform.position);
            // Worked case: with the point straight above, the angle between up and the direction
            // is 0, so angle is 90, and Vector3.right rotated 90 degrees about z is up, a pull
            // toward the point.
            float angle = 90f - MMMaths.AngleBetween(Vector2.up, _gravityPointDirection);
            _dir = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
            _lastGravityPoint = null;
        }
        else
        {
            _rb2d.gravityScale = _initialGravityScale;
        }
    }
}
