using UnityEngine;

/// <summary>
/// The cradle boss's rotating laser, spawned under it: it turns about z at rotationSpeed degrees a
/// second until the boss removes it.
/// </summary>
public class UnderLaserController : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    private void Update()
    {
        transform.rotation = Quaternion.AngleAxis(rotationSpeed * Time.deltaTime, Vector3.forward) * transform.rotation;
    }
}
