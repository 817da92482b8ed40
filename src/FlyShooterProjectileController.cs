/*
 * Moves a projectile in a straight line once shootDelay has passed, heading for a position given
 * through TargetPosition, and destroys it shootDelay + destroyTime seconds after Start.
 */
using UnityEngine;

public class FlyShooterProjectileController : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float shootDelay = 0.1f;
    [SerializeField] private float destroyTime = 5f;

    private float _instantiateTime;
    private Vector3 _direction = Vector3.zero;

    private void Start()
    {
        _instantiateTime = Time.time;
        Destroy(gameObject, shootDelay + destroyTime);
    }

    private void Update()
    {
        if (!((Time.time - _instantiateTime) > shootDelay))
        {
            return;
        }
        transform.position += speed * Time.deltaTime * _direction;
    }

    /// <summary>
    /// The direction is fixed from the position at the time of the call; until then it is zero and
    /// the projectile stays still.
    /// </summary>
    public void TargetPosition(Vector3 position)
    {
        _direction = (position - transform.position).normalized;
    }
}
