using UnityEngine;

/// <summary> Marks an inventory item whose info the inventory tooltip panel shows while the pointer is over it. </summary>
public class InventoryItemTooltipTrigger : MonoBehaviour
{
	public ItemInfo GetItemInfo()
	{
		InventoryItem item = GetComponentInParent<InventoryItem>();
		return item != null ? item.itemInfo : null;
	}
}
