/*
 * Reward row that adds the item's localized name to the base inventory display, looked up by
 * itemId. An unknown id sets the label's key to empty.
 */
using UnityEngine;

public class BattleResultWindowRewardItem : InventoryItem
{
	[SerializeField]
	private LocalizedText nameLabel;

	public override void SetupItem(ItemInfo itemInfo)
	{
		base.SetupItem(itemInfo);
		BaseItemEntity baseItemEntityById = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
		if (baseItemEntityById != null)
		{
			if (nameLabel != null)
			{
				nameLabel.LocaleKey = baseItemEntityById.NameLocaleKey;
			}
		}
		else if (nameLabel != null)
		{
			nameLabel.LocaleKey = string.Empty;
		}
	}
}
