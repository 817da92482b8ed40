// Stand-in for Corgi Engine's MoreMountains.InventoryEngine.InventoryItem: the asset that an
// inventory item is, known by its ID.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class InventoryItem : ScriptableObject
    {
        public string ItemID;
    }
}
