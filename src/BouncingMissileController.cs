using UnityEngine;

/// <summary>
/// A missile that flies along MoveDirection (at first the way it was spawned facing) at Speed, held
/// still while Speed is 0. Once it has a Target it turns toward it at turnSpeed degrees a second. It
/// bounces off the platforms it meets, turning back along x off a wall and along y off a floor or a
/// ceiling; it ends at the wall after its bounces, on hitting the King, whom it hurts, or when its
/// lifetime is over (0 for none).
/// </summary>
public class BouncingMissileController : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float turnSpeed;
    [SerializeField] private int bounces;
    [SerializeField] private float lifeTime;
    [SerializeField] private int damage;
    [SerializeField] private LayerMask platformLayers;

    private Vector2 _direction;
    private int _bounced;

    public float Speed
    {
        get => speed;
        set => speed = value;
    }

    public Transform Target { get; set; }

    public Vector3 MoveDirection
    {
        set => _direction = ((Vector2)value).normalized;
    }

    private void Awake()
    {
        _direction = transform.right;
    }

    private void Start()
    {
        if (lifeTime > 0)
        {
            Invoke(nameof(DestroyObject), lifeTime);
        }
    }

    private void Update()
    {
        if (speed <= 0) return;
        if (Target != null)
        {
            float angle = Vector2.SignedAngle(_direction, Target.position - transform.position);
            float turn = Mathf.Clamp(angle, -turnSpeed * Time.deltaTime, turnSpeed * Time.deltaTime);
            _direction = Quaternion.AngleAxis(turn, Vector3.forward) * _direction;
        }
        float step = speed * Time.deltaTime;
        Vector2 position = transform.position;
        bool wall = Physics2D.Raycast(position, new Vector2(_direction.x, 0), Mathf.Abs(_direction.x) * step, platformLayers);
        bool floor = Physics2D.Raycast(position, new Vector2(0, _direction.y), Mathf.Abs(_direction.y) * step, platformLayers);
        if ((wall || floor) && _bounced++ >= bounces)
        {
            DestroyObject();
            return;
        }
        if (wall)
        {
            _direction.x *= -1;
        }
        if (floor)
        {
            _direction.y *= -1;
        }
        transform.position += (Vector3)(_direction * step);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;
        KingVariables._health.Damage(damage, gameObject, 0.5f, 1f);
        DestroyObject();
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
