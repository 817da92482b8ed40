using System.Collections;
using UnityEngine;

/// <summary>
/// An egg that the worm boss lays between rounds: after hatchTime it hatches a worm minion, which
/// crawls between the two path points that the boss gives the egg.
/// </summary>
public class WormBossEgg : MonoBehaviour
{
    [SerializeField] private float hatchTime;
    [SerializeField] private WormEnemy wormPrefab;

    public Vector3 LeftWormPathMaxPoint { get; set; }
    public Vector3 RightWormPathMaxPoint { get; set; }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(hatchTime);
        WormEnemy worm = Instantiate(wormPrefab, transform.position, Quaternion.identity);
        worm.LeftPathPoint = LeftWormPathMaxPoint;
        worm.RightPathPoint = RightWormPathMaxPoint;
        Destroy(gameObject);
    }
}
