using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InventoryEngine
{	
	/// <summary>
	/// A simple base item class that can be used directly as is or inherited from for new types of items
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu(fileName = "BaseItem", menuName = "MoreMountains/InventoryEngine/BaseItem", order = 0)]
	public class BaseItem : InventoryItem 
	{	
	}
}
