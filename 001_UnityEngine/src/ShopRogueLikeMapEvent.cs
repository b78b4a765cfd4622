/*
 * Runs a shop tile. Setup looks up the shop record, and activation adds a Leave button plus one
 * buy button for each stock entry, priced in the soul currency. Buying moves the item into the
 * inventory, takes the price, removes the entry from the tile's shop info and saves at once.
 * Because of this, stock shrinks across visits and the tile is marked visited only once it is
 * empty.
 */
using System;
using UnityEngine;

public class ShopRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
	private RogueLikeTileShopInfo shopInfo;
	private LocationShopEntity shopEntity;

	/// <summary>
	/// Fails when the tile has no shop data or the shop id is unknown; OnActivate then uses
	/// shopEntity without a check.
	/// </summary>
	protected override bool OnSetupState(RogueLikeTile tile)
	{
		this.shopInfo = tile.info.shop;
		bool result;
		if (this.shopInfo == null)
		{
			result = false;
		}
		else
		{
			this.shopEntity = GameDictionaries.GetEntityById<int, LocationShopEntity>(this.shopInfo.shopId);
			result = (this.shopEntity != null);
		}
		return result;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.shopInfo = null;
		this.shopEntity = null;
	}

	protected override bool OnActivate()
	{
		base.SetLocalizedTitle(this.shopEntity.NameLocaleKey);
		GameObject icon = Resources.Load<GameObject>(this.shopEntity.EventIconName);
		this.ChangeIcon(icon);
		BaseItemEntity currencyItemEntity = GameDictionaries.GetBaseItemEntityById(BuiltinSettingsController.GameplayCurrencySoulItemId);
		// Without the currency item entity, no buy buttons are shown, only Leave.
		if (currencyItemEntity != null)
		{
			for (int i = 0; i < this.shopInfo.items.Count; i++)
			{
				ShopItemInfo shopItemInfo = this.shopInfo.items[i];
				BaseItemEntity shopItemEntity = GameDictionaries.GetBaseItemEntityById(shopItemInfo.itemId);
				// Entries whose item id has no dictionary entry are skipped. Because shopItemInfo
				// is declared inside the loop, each button captures its own entry.
				if (shopItemEntity != null)
				{
					this.window.AddButton<ShopItemEventButton>(ERogueLikeEventStatePosition.RIGHT, i == 0, GlobalAssetsController.RogueLikeEventBuyItemButtonPrefab, delegate(ShopItemEventButton x)
					{
						x.SetupItem(shopItemEntity, shopItemInfo.amount, currencyItemEntity, shopItemInfo.price);
					}, delegate(ShopItemEventButton btn)
					{
						this.OnPressBuyItem(btn, shopItemInfo);
					});
				}
			}
		}
		this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, delegate(CommonEventButton x)
		{
			x.SetupLocalizedText("Glossary/Action/Leave", new string[0]);
		}, new Action<CommonEventButton>(this.OnPressLeaveButton));
		return true;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
		ELoadInfoMask eloadInfoMask = (ELoadInfoMask)0;
		// A shop with stock left stays unvisited so it can be entered again; the last-used
		// position is cleared either way.
		if (this.shopInfo.items.Count == 0)
		{
			eloadInfoMask |= base.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
		}
		RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
		eloadInfoMask |= ELoadInfoMask.LOCATION;
		return eloadInfoMask;
	}

	private void OnPressLeaveButton(CommonEventButton button)
	{
		if (!base.isAnyEffectPlaying)
		{
			this.Deactivate();
		}
	}

	private void OnPressBuyItem(ShopItemEventButton button, ShopItemInfo shopItemInfo)
	{
		// Rejects an entry that is no longer in the tile's stock.
		if (!this.shopInfo.items.Contains(shopItemInfo))
		{
			this.logger.Error("OnPressBuyItem: shopInfo doesn't contains selected shopItemInfo");
		}
		else
		{
			int itemId = BuiltinSettingsController.GameplayCurrencySoulItemId;
			uint price = shopItemInfo.price;
			// The price is looked up in soul currency across backpack and cargo; isReady being
			// false means the gamer cannot pay.
			QueryFindRequiredInventoryItem queryFindRequiredInventoryItem = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(itemId, price, new EInventoryLocation[]
			{
				EInventoryLocation.BACKPACK,
				EInventoryLocation.CARGO
			});
			if (!queryFindRequiredInventoryItem.isReady)
			{
				this.logger.Error("OnPressBuyItem: gamer don't have required items with id=" + itemId + " with amount=" + price);
			}
			else
			{
				// The item is added before the currency is removed, so a failed add is logged and
				// costs nothing.
				bool added = GamerController.gamer.inventoryInfo.AddItem(new ItemInfo(shopItemInfo.itemId, shopItemInfo.amount));
				if (!added)
				{
					this.logger.Error("OnPressBuyItem: can't add new item " + shopItemInfo);
				}
				else
				{
					GamerController.gamer.inventoryInfo.RemoveItem(queryFindRequiredInventoryItem);
					this.shopInfo.items.Remove(shopItemInfo);
					this.window.Remove<ShopItemEventButton>(button);
					GamerController.gamer.Save(ELoadInfoMask.INVENTORY | ELoadInfoMask.HERO_STATS, RogueLikeController.LocationId);
					GlobalSoundController.PlaySound(BuiltinSettingsController.UIActionBuySoundId);
					// Buying the last entry closes the shop, and OnDeactivate then marks the tile
					// visited.
					if (this.shopInfo.items.Count == 0)
					{
						this.Deactivate();
					}
				}
			}
		}
	}
}
