using UnityEngine;

/// <summary>
/// The worm boss's minion: it crawls at its height back and forth between the x of its two path
/// points.
/// </summary>
public class WormEnemy : MonoBehaviour
{
    [SerializeField] private float speed = 1f;

    public Vector3 LeftPathPoint { get; set; }
    public Vector3 RightPathPoint { get; set; }

    private bool _toRight = true;

    private void Update()
    {
        Vector3 position = transform.position;
        var target = new Vector3(_toRight ? RightPathPoint.x : LeftPathPoint.x, position.y, position.z);
        transform.position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);
        if (transform.position == target)
        {
            _toRight = !_toRight;
        }
    }
}
