// Stand-in for Corgi Engine's MoreMountains.InventoryEngine.InventoryInputManager: the inventory's
// input, which the game disables while paused.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class InventoryInputManager : MonoBehaviour
    {
    }
}
