using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The King's health controller: heals him fully, as a level-up does.
/// </summary>
public class HealthController : MonoBehaviour
{
    public void FullHeal()
    {
        Health health = GetComponentInParent<Health>();
        health.CurrentHealth = health.MaximumHealth;
    }
}
