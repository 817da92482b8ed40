// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterInventory: the ability that gives a
// character its inventory, the scene's Inventory named for it.
using MoreMountains.InventoryEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterInventory : CharacterAbility
    {
        public Inventory MainInventory;
    }
}
