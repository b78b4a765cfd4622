/*
 * Shows an item the player can use, with its icon, name and owned/required count, and disables
 * itself when backpack and cargo hold fewer than itemAmount of it. SetupItem sets the data and
 * calls RefillAmounts, which also reruns on every inventory change subscribed to in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Coffee.UIExtensions;

public class UseItemEventButton : AbstractEventButton {
	public BaseItemEntity itemEntity { get; private set; }
	public uint itemAmount { get; private set; }
	
	[SerializeField]
	private Image icon;
	
	[SerializeField]
	private UIEffect iconEffect;
	
	[SerializeField]
	private Text amountLabel;
	
	[SerializeField]
	private UIEffect amountLabelEffect;
	
	protected override void Awake() {
		base.Awake();
		
		GamerController.gamer.inventoryInfo.onItemChanged += OnAnyItemChanged;
	}
	
	protected override void OnDestroy() {
		// Unsubscribes before base cleanup so the inventory event holds no handler for a destroyed
		// button.
		GamerController.gamer.inventoryInfo.onItemChanged -= OnAnyItemChanged;
		base.OnDestroy();
		
		itemEntity = null;
		itemAmount = 0;
	}
	
	public void SetupItem(BaseItemEntity itemEntity, uint itemAmount, string overrideLocaleKey = null) {
		this.itemEntity = itemEntity;
		this.itemAmount = itemAmount;
		
		// A given override key replaces the item's own name key.
		text = overrideLocaleKey != null ? LocaleResources.GetStringByName(overrideLocaleKey) : LocaleResources.GetStringByName(itemEntity.NameLocaleKey);
		
		if (icon != null) {
			icon.sprite = Resources.Load<Sprite>(itemEntity.IconName);
		}
		
		RefillAmounts();
	}
	
	private void RefillAmounts() {
		// Checks backpack and cargo for itemAmount of this item; isReady drives the enabled state.
		QueryFindRequiredInventoryItem requiredCurrencyItemQuery = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(itemEntity.Id, itemAmount, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
		
		SetEnabled(requiredCurrencyItemQuery.isReady);
		
		if (amountLabel != null) {
			amountLabel.text = requiredCurrencyItemQuery.totalAmount + "/" + requiredCurrencyItemQuery.requiredAmount;
		}
	}
	
	private void OnAnyItemChanged(int slotId, EInventoryLocation location) {
		RefillAmounts();
	}
	
	public override void SetEnabled(bool value) {
		base.SetEnabled(value);
		
		if (iconEffect != null) {
			// Tone 0 when the item is usable, 1 for the full tone effect when it is not.
			iconEffect.toneLevel = value ? 0.0f : 1.0f;
		}
		
		if (amountLabelEffect != null) {
			amountLabelEffect.toneLevel = value ? 0.0f : 1.0f;
		}
	}
}
