using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// A turret enemy: its AI brain aims and shoots, and its Health takes the King's hits. The cradle boss
/// brings one in during its second mode.
/// </summary>
public class TurretEnemy : MonoBehaviour
{
    public Health Health { get; private set; }
    public AIBrain AIBrain { get; private set; }

    private void Awake()
    {
        Health = GetComponent<Health>();
        AIBrain = GetComponent<AIBrain>();
    }
}
