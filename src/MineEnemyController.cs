using UnityEngine;

/// <summary>
/// A floating mine of the cradle boss's room; its hurt comes from its prefab's DamageOnTouch. The boss
/// clears the mines when it dies in its second mode.
/// </summary>
public class MineEnemyController : MonoBehaviour
{
}
