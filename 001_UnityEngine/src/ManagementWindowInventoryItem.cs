/*
 * Inventory cell tied to a slot index and a location, both set through SetupSlot.
 */
using UnityEngine;

public class ManagementWindowInventoryItem : InventoryItem
{
	public int slotId {
		get;
		private set;
	}

	public EInventoryLocation location {
		get;
		private set;
	}

	public void SetupSlot(int slotId, EInventoryLocation location) {
		this.slotId = slotId;
		this.location = location;
	}

	[SerializeField]
	private Sprite defaultIcon;

	/// <summary>
	/// Uses the icon assigned in the inspector when there is one, otherwise the global empty item
	/// icon.
	/// </summary>
	protected override Sprite GetEmptyIcon() {
		return (this.defaultIcon != null) ? this.defaultIcon : GlobalAssetsController.EmptyItemIcon;
	}
}
