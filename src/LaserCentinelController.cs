using UnityEngine;

/// <summary>
/// The sentinel laser that guards the undersea core while it is open to hits. Its hurt comes from its
/// prefab's DamageOnTouch; the core plays its animator's "DetectorOff" before removing it.
/// </summary>
public class LaserCentinelController : MonoBehaviour
{
}
