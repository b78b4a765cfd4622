/*
 * Builds an item's popup tooltip from an entity, a saved ItemInfo or a live Item, each reduced to
 * an entity and an amount. Build returns false when no entity resolved, which includes an empty
 * ItemInfo. The amount row appears only above one. With a character, the text comes from
 * ToLocalizedHistoryAndDescription for that character.
 */
using UnityEngine;

/// <summary> The popup tooltip of an item (owned, in battle or offered): icon, name, type, description (with the user's parameters if given), amount. </summary>
public class ItemPopupTooltipData : IPopupTooltipData
{
	private readonly BaseItemEntity entity;
	private readonly Character character;
	/// <summary>
	/// Stays 0 with the entity-only constructor, so no amount row is shown then.
	/// </summary>
	private readonly uint amount;

	public ItemPopupTooltipData(BaseItemEntity entity, Character character)
	{
		this.entity = entity;
		this.character = character;
	}

	public ItemPopupTooltipData(ItemInfo itemInfo, Character character)
		: this(itemInfo != null && !itemInfo.isEmpty ? GameDictionaries.GetBaseItemEntityById(itemInfo.itemId) : null, character)
	{
		amount = itemInfo != null ? itemInfo.amount : 0;
	}

	public ItemPopupTooltipData(Item item, Character character)
		: this(item != null ? item.entity : null, character)
	{
		amount = item != null ? item.amount : 0;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (entity == null)
		{
			return false;
		}
		tooltip.Begin();
		tooltip.AddItemIcon(Resources.Load<Sprite>(entity.IconName));
		tooltip.AddHeader(Item.ToLocalizedName(entity), Item.ToLocalizedType(entity));
		tooltip.AddText(character != null ? Item.ToLocalizedHistoryAndDescription(entity, character) : Item.ToLocalizedDescription(entity), Color.white);
		// An amount of 0 or 1 adds no row; an amount of 5 adds the localized label with the value
		// 5.
		if (amount > 1)
		{
			tooltip.AddKeyValueText(LocaleResources.GetStringByName("UI/PopupTooltip/Amount"), Color.grey, PopupTooltip.FontSize.DESCRIPTION, amount.ToString(), Color.white, PopupTooltip.FontSize.DESCRIPTION);
		}
		tooltip.End();
		return true;
	}
}
