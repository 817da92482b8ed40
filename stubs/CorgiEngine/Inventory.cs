// Stand-in for Corgi Engine's MoreMountains.InventoryEngine.Inventory: the items a character holds,
// by item ID and quantity; an item added where one of its ID is already held stacks on it.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class Inventory : MonoBehaviour
    {
        private readonly List<InventoryItem> _content = new List<InventoryItem>();
        private readonly List<int> _quantities = new List<int>();

        public virtual bool AddItem(InventoryItem itemToAdd, int quantity)
        {
            int index = _content.FindIndex(item => item.ItemID == itemToAdd.ItemID);
            if (index >= 0)
            {
                _quantities[index] += quantity;
                return true;
            }
            _content.Add(itemToAdd);
            _quantities.Add(quantity);
            return true;
        }

        /// <summary>The indexes of the slots that hold the item.</summary>
        public virtual List<int> InventoryContains(string searchedItemID)
        {
            var indexes = new List<int>();
            for (int i = 0; i < _content.Count; i++)
                if (_content[i].ItemID == searchedItemID) indexes.Add(i);
            return indexes;
        }

        public virtual int GetQuantity(string searchedItemID)
        {
            int quantity = 0;
            foreach (int index in InventoryContains(searchedItemID)) quantity += _quantities[index];
            return quantity;
        }
    }
}
