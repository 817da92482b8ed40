/*
 * Destroys any object that touches this one and passes the enabled filters, and optionally spawns
 * an effect prefab at its position with a random Z rotation. The layer and tag filters can be used
 * alone or together. With both filters off, every touching object is destroyed. All four trigger
 * and collision handlers, enter and stay, run the same checks.
 */
using NaughtyAttributes;
using UnityEngine;

public class DestroyObjectOnCollide : MonoBehaviour
{
    [SerializeField] private bool useLayer;
    [SerializeField, ShowIf(nameof(useLayer))] private LayerMask layerToDestroy;
    [SerializeField] private bool useTag;
    [SerializeField, Tag, ShowIf(nameof(useTag))] private string tagToDestroy;
    [SerializeField] private GameObject collisionPrefab;

    private void OnTriggerEnter2D(Collider2D other) {
        // With both filters enabled, the object must pass the layer check and the tag check.
        if(useLayer && !layerToDestroy.Match(other))
            return;
        if(useTag && !other.CompareTag(tagToDestroy))
            return;

        Destroy(other.gameObject);
        // Destroy is deferred to the end of the frame, so the destroyed object's transform can
        // still be read for the effect's position.
        if(collisionPrefab != null)
            Instantiate(collisionPrefab, other.transform.position, Quaternion.AngleAxis(Random.Range(0, 359.9f), Vector3.forward));
    }
    /// <summary>
    /// The stay handlers repeat the check on every physics step while contact lasts.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other) {
        if(useLayer && !layerToDestroy.Match(other))
            return;
        if(useTag && !other.CompareTag(tagToDestroy))
            return;

        Destroy(other.gameObject);
        if(collisionPrefab != null)
            Instantiate(collisionPrefab, other.transform.position, Quaternion.AngleAxis(Random.Range(0, 359.9f), Vector3.forward));
    }
    private void OnCollisionEnter2D(Collision2D other) {
        if(useLayer && !layerToDestroy.Match(other.gameObject))
            return;
        if(useTag && !other.gameObject.CompareTag(tagToDestroy))
            return;

        Destroy(other.gameObject);
        if(collisionPrefab != null)
            Instantiate(collisionPrefab, other.transform.position, Quaternion.AngleAxis(Random.Range(0, 359.9f), Vector3.forward));
    }
    private void OnCollisionStay2D(Collision2D other) {
        if(useLayer && !layerToDestroy.Match(other.gameObject))
            return;
        if(useTag && !other.gameObject.CompareTag(tagToDestroy))
            return;

        Destroy(other.gameObject);
        if(collisionPrefab != null)
            Instantiate(collisionPrefab, other.transform.position, Quaternion.AngleAxis(Random.Range(0, 359.9f), Vector3.forward));
    }
}
