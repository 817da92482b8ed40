using UnityEngine;

/// <summary>
/// The aiming turret of the undersea core's second mode: it turns its right toward its target and
/// shoots a projectile that way every timeBetweenShots.
/// </summary>
public class AimShootController : MonoBehaviour
{
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private float timeBetweenShots;

    private Transform _target;
    private float _nextShot;

    public void Initialize(Transform target)
    {
        _target = target;
        _nextShot = Time.time + timeBetweenShots;
    }

    private void Update()
    {
        if (_target == null) return;
        Vector2 toTarget = _target.position - transform.position;
        transform.rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, toTarget), Vector3.forward);
        if (Time.time < _nextShot) return;
        _nextShot = Time.time + timeBetweenShots;
        Instantiate(projectilePrefab, transform.position, transform.rotation);
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
