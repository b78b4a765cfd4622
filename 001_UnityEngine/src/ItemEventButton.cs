/*
 * Fills an event button from an item record by looking up the item entity by id, then setting the
 * localized name as text, loading the icon sprite and showing the amount, each label only when
 * assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemEventButton : AbstractEventButton {
	public BaseItemEntity entity { get; private set; }
	
	[SerializeField]
	private Image icon;
	
	[SerializeField]
	private Text amountLabel;
	
	public void SetupItem(ItemInfo itemInfo) {
		entity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
		text = LocaleResources.GetStringByName(entity.NameLocaleKey);
		
		if (icon != null) {
			icon.sprite = Resources.Load<Sprite>(entity.IconName);
		}
		
		if (amountLabel != null) {
			amountLabel.text = itemInfo.amount.ToString();
		}
	}
	
	/// <summary>
	/// Clears the entity after base cleanup so the button keeps no reference to it.
	/// </summary>
	public override void DestroySelf() {
		base.DestroySelf();
		
		entity = null;
	}
}
