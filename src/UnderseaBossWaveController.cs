using System.Collections;
using UnityEngine;

/// <summary>
/// A cone wave of the fused undersea minions' purple attack: it loads for LoadDuration, then fires
/// along its right, hurting the King if he stands in the cone (OpenAngle wide, out to range), and is
/// gone after its active time.
/// </summary>
public class UnderseaBossWaveController : MonoBehaviour
{
    [SerializeField] private float range;
    [SerializeField] private int damage;
    [SerializeField] private float activeDuration;

    public float OpenAngle { get; set; }
    public float LoadDuration { get; set; }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(LoadDuration);
        Vector2 toKing = KingVariables._theKing.transform.position - transform.position;
        if (toKing.magnitude <= range && Vector2.Angle(transform.right, toKing) <= OpenAngle / 2f)
        {
            KingVariables._health.Damage(damage, gameObject, 0.5f, 1f);
        }
        yield return new WaitForSeconds(activeDuration);
        Destroy(gameObject);
    }
}
