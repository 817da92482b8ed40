using UnityEngine;

/// <summary>
/// The cradle boss's bouncing laser shot: it flies along the way it was spawned facing, at speed, and
/// bounces off the platforms it meets, turning back along x off a wall and along y off a floor or a
/// ceiling. It flies until the boss removes it.
/// </summary>
public class CradleBossBouncingLaserController : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private LayerMask platformLayers;

    private Vector2 _direction;

    private void Start()
    {
        _direction = transform.right;
    }

    private void Update()
    {
        float step = speed * Time.deltaTime;
        Vector2 position = transform.position;
        if (Physics2D.Raycast(position, new Vector2(_direction.x, 0), Mathf.Abs(_direction.x) * step, platformLayers))
            _direction.x *= -1;
        if (Physics2D.Raycast(position, new Vector2(0, _direction.y), Mathf.Abs(_direction.y) * step, platformLayers))
            _direction.y *= -1;
        transform.position += (Vector3)(_direction * step);
    }
}
