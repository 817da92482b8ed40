/*
 * Spreads a ring of souls outward when the missile explodes, then runs the base explosion.
 */
using DG.Tweening;
using UnityEngine;

public class WastelandBossProjectileController : MissileController
{
    [SerializeField] private GameObject soulPrefab;
    [SerializeField] private int soulAmount;
    [SerializeField] private float soulSpeed;
    [SerializeField] private float soulDistance;
    
    public override void Explode()
    {
        if (_exploded)
        {
            return;
        }
        
        // Souls are spaced evenly from a random start: 4 souls sit 90 degrees apart, so a start of
        // 30 yields 30, 120, 210 and 300.
        float anglesDiff = 360f / soulAmount;
        float startAngle = Random.Range(0f, anglesDiff);
        
        for (int i = 0; i < soulAmount; i++)
        {
            Transform soul = Instantiate(soulPrefab, transform.position, Quaternion.AngleAxis(startAngle, Vector3.forward)).transform;
            Vector3 pos = soul.transform.position + soul.transform.right * soulDistance;
            // With SetSpeedBased, soulSpeed is in units per second; each soul is destroyed when it
            // arrives.
            soul.DOMove(pos, soulSpeed).SetEase(Ease.Linear).SetSpeedBased().onComplete += () =>
            {
                Destroy(soul.gameObject);
            };

            startAngle += anglesDiff;
        }
        
        base.Explode();
    }
}
