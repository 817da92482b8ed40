/*
 * Spins this object around the back axis at rotationSpeed degrees per second. It snaps back to its
 * starting rotation when the player respawns, through either the Respawnable callback or a
 * CorgiEngine Respawn event.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PlanetLightRotationScript : MonoBehaviour, Respawnable, MMEventListener<CorgiEngineEvent>
{
    public float rotationSpeed = 3f;
    
    private Quaternion originalTranform;

    void Start()
    {
        // Captured in Start, so a reset returns to the rotation of the first frame.
        originalTranform = transform.rotation;
    }
    
    void Update () {
        transform.Rotate(Vector3.back, rotationSpeed * Time.deltaTime);
    }

    public void OnPlayerRespawn(CheckPoint checkpoint, Character player)
    {
        transform.rotation = originalTranform;
    }

    public void OnMMEvent(CorgiEngineEvent eventType)
    {
        if (eventType.EventType == CorgiEngineEventTypes.Respawn)
        {
            transform.rotation = originalTranform;
        }
    }
    /// <summary>
    /// Listening follows the enabled state, so a disabled light receives no events.
    /// </summary>
    protected virtual void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }
}
