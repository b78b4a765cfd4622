/*
 * Inventory cell bound to one equipment slot of a character; SetupSlot records both and picks an
 * empty icon for that slot.
 */
using UnityEngine;

public class ManagementWindowInventoryFittingItem : InventoryItem
{
	public EFittingItemSlot slotId {
		get;
		private set;
	}

	public CharacterInfo characterInfo {
		get;
		private set;
	}

	public void SetupSlot(EFittingItemSlot slotId, CharacterInfo characterInfo) {
		this.slotId = slotId;
		// If this lookup returns null, GetEmptyIcon falls back to the global empty item icon.
		this.defaultIcon = GlobalAssetsController.GetEmptyFittingItemIcon(slotId);
		this.characterInfo = characterInfo;
	}

	protected override Sprite GetEmptyIcon() {
		return (this.defaultIcon != null) ? this.defaultIcon : GlobalAssetsController.EmptyItemIcon;
	}
	
	private Sprite defaultIcon;
}
