using UnityEngine;

/// <summary>
/// A missile: it flies along its right at speed and explodes when its lifetime ends (0 for none);
/// exploding destroys it. A missile that does more as it explodes overrides Explode.
/// </summary>
public class MissileController : MonoBehaviour
{
    [SerializeField] protected float speed;
    [SerializeField] protected float lifeTime;

    protected bool _exploded;

    protected virtual void Start()
    {
        if (lifeTime > 0)
        {
            Invoke(nameof(Explode), lifeTime);
        }
    }

    protected virtual void Update()
    {
        if (!_exploded)
        {
            transform.position += transform.right * (speed * Time.deltaTime);
        }
    }

    public virtual void Explode()
    {
        _exploded = true;
        Destroy(gameObject);
    }
}
