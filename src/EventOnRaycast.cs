/*
 * Casts a 2D ray each physics step from an offset of this object's position and, on a hit against
 * hitLayers, plays a feedback set. With disableOnEvent the trigger fires once and stays off until
 * a respawn. A respawn clears it through either a CorgiEngine Respawn event or the Respawnable
 * callback, and both paths are gated by resetOnPlayerDeath.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

public class EventOnRaycast : MonoBehaviour, Respawnable, MMEventListener<CorgiEngineEvent>
{
    [SerializeField] private Vector2 rayOrigin;
    [SerializeField] private float rayAngle;
    [SerializeField] private float distance;
    [SerializeField] private LayerMask hitLayers;
    [SerializeField] private bool disableOnEvent = true;
    [SerializeField] private bool resetOnPlayerDeath = true;
    [SerializeField] private MMFeedbacks feedbacks;
    [SerializeField] private bool fireOnlyIfMoving;
    [SerializeField] private bool inheritRotation;
    private Rigidbody2D _rigidbody2D;
    private bool _fired;
    private float finalAngle;

    private void Awake()
    {
        _rigidbody2D = GetComponentInParent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // This reset happens before the early return, so once fired the gizmo shows rayAngle
        // without the inherited rotation.
        finalAngle = rayAngle;
        if (_fired) return;

        if (inheritRotation)
        {
            finalAngle = rayAngle + transform.rotation.eulerAngles.z;
        }

        // The parent body counts as still only when both velocity axes are near zero. If no parent
        // Rigidbody2D was found, this check is skipped and the ray is cast anyway.
        if (fireOnlyIfMoving && _rigidbody2D != null && Mathf.Approximately(_rigidbody2D.velocity.x, 0) && Mathf.Approximately(_rigidbody2D.velocity.y, 0))
            return;

        // Rotating Vector2.right by finalAngle around the z axis gives the direction, so 90
        // degrees yields (0, 1), straight up.
        if (!Physics2D.Raycast((Vector2) transform.position + rayOrigin,
                Quaternion.AngleAxis(finalAngle, Vector3.forward) * Vector2.right, distance, hitLayers)) return;
        feedbacks?.Initialization();
        feedbacks?.PlayFeedbacks();
        // Without disableOnEvent, _fired stays false and the feedbacks play again on every physics
        // step in which the ray hits something.
        if (!disableOnEvent) return;
        _fired = true;
    }
    
    public void OnMMEvent(CorgiEngineEvent eventType)
    {
        if (eventType.EventType != CorgiEngineEventTypes.Respawn || !resetOnPlayerDeath) return;
        _fired = false;
        feedbacks?.StopFeedbacks();
    }

    public void OnPlayerRespawn(CheckPoint checkpoint, Character player)
    {
        if (!resetOnPlayerDeath) return;
        _fired = false;
        feedbacks?.StopFeedbacks();
    }

    protected virtual void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }
    
    /// <summary>
    /// On disable, we stop listening to events
    /// </summary>
    protected virtual void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        var position = (Vector2)transform.position + rayOrigin;
        Gizmos.DrawLine(position, position + (Vector2)(Quaternion.AngleAxis(finalAngle, Vector3.forward) * Vector2.right * distance));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        var position = (Vector2)transform.position + rayOrigin;
        Gizmos.DrawLine(position, position + (Vector2)(Quaternion.AngleAxis(finalAngle, Vector3.forward) * Vector2.right * distance));
    }
}
