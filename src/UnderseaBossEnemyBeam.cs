using UnityEngine;

/// <summary>
/// The beam that the fused undersea minions cast on an arena enemy while they heal: it stretches from
/// its parent, the fused body, to its target each frame.
/// </summary>
public class UnderseaBossEnemyBeam : MonoBehaviour
{
    [SerializeField] private SpriteRenderer beamSprite;

    public Transform Target { get; set; }

    private void LateUpdate()
    {
        if (Target == null) return;
        Vector2 toTarget = Target.position - transform.position;
        transform.rotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.right, toTarget), Vector3.forward);
        Vector2 size = beamSprite.size;
        size.x = toTarget.magnitude;
        beamSprite.size = size;
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
