using UnityEngine;

/// <summary>
/// A finger that the cradle boss lays out before a wave: it waits where it spawned until Shoot, then
/// flies along its right at speed and is gone after its lifetime.
/// </summary>
public class CradleBossFingerController : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float lifeTime;

    private bool _shot;

    public void Shoot()
    {
        _shot = true;
        Destroy(gameObject, lifeTime);
    }

    private void Update()
    {
        if (_shot)
        {
            transform.position += transform.right * (speed * Time.deltaTime);
        }
    }
}
