using UnityEngine;

/// <summary>
/// A laser of the undersea core's second mode, horizontal or vertical, that guards the room while the
/// minions fight apart. Its hurt comes from its prefab's DamageOnTouch; the core removes it with
/// DestroyObject.
/// </summary>
public class LaserCentinelV2 : MonoBehaviour
{
    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
