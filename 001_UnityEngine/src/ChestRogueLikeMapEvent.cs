/*
 * Runs a chest event as a small state machine. The chest starts LOCKED or CLOSED, and opening
 * moves it to OPENED, OPENED_BUT_EMPTY or OPENED_BUT_MIMIC. Every state change rebuilds the
 * window's title, icon and buttons. Unlocking spends the configured key items and saves at once,
 * then opens the chest. Button handlers end with Deactivate, and OnDeactivate acts on the state
 * that was reached: items go to cargo, an empty chest is spent, and a mimic turns the tile into a
 * battle that carries the chest's items as rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Jurassic;
using Jurassic.Library;

public class ChestRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
    public enum EChestState : byte
    {
        CLOSED,
        OPENED,
        OPENED_BUT_EMPTY,
        OPENED_BUT_MIMIC,
        LOCKED
    }

    /// <summary>
    /// Icons for the opened, mimic and locked states; the closed state uses the base iconPrefab.
    /// </summary>
    [SerializeField]
    private GameObject iconPrefabOpened;
    [SerializeField]
    private GameObject iconPrefabOpenedMimic;
    [SerializeField]
    private GameObject iconPrefabLocked;
    /// <summary>
    /// useAudioClip plays when a closed chest is opened, and unlockAudioClip plays when a chest
    /// opens after keys are spent.
    /// </summary>
    [SerializeField]
    private AudioClip useAudioClip;
    [SerializeField]
    private AudioClip unlockAudioClip;

	private RogueLikeTileChestInfo chestInfo;
	/// <summary>
	/// The state reached so far; OnDeactivate handles CLOSED, LOCKED and any other unlisted value
	/// as leaving without opening.
	/// </summary>
	private EChestState curState;
    
    protected override bool OnSetupState(RogueLikeTile tile)
    {
        this.chestInfo = tile.info.chest;
        
        return this.chestInfo != null;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.chestInfo = null;
	}

	protected override bool OnActivate()
	{
	    if (this.chestInfo.isLocked)
	    {
	        this.ChangeState(EChestState.LOCKED);
	    }
        else
        {
            this.ChangeState(EChestState.CLOSED);
        }
        
        return true;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
		ELoadInfoMask loadInfoMask = (ELoadInfoMask) 0;

		switch (this.curState)
		{
            case EChestState.OPENED:
                // Items are added one by one to CARGO, not the backpack; AddItem's result is not
                // checked, so INVENTORY is flagged in every case.
                for (int i = 0; i < this.chestInfo.items.Count; i++)
                {
                    ItemInfo itemInfo = this.chestInfo.items[i];
                    GamerController.gamer.inventoryInfo.AddItem(itemInfo.itemId, itemInfo.amount, EInventoryLocation.CARGO);
                }
                loadInfoMask |= ELoadInfoMask.INVENTORY;
                loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                loadInfoMask |= this.ProcessGlobalBuff();
                RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
                break;

            case EChestState.OPENED_BUT_EMPTY:
                loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                loadInfoMask |= this.ProcessGlobalBuff();
                RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
                break;

            // A mimic becomes a one-enemy team: the configured mimic character at the party's
            // highest level, in the MIDDLE slot. For example, if the highest party level is 7, the
            // enemy is that character at level 7.
            case EChestState.OPENED_BUT_MIMIC:
                int mimicCharacterId = BuiltinSettingsController.RogueLikeEventChestMimicCharacterId;
                int mimicCharacterLevel = GamerController.gamer.partyInfo.GetCharacterLevelMax(EPartyLocation.PARTY);
                List<CharacterIdAndPlaceholder> idsAndPlaceholders = new List<CharacterIdAndPlaceholder>()
                {
                    new CharacterIdAndPlaceholder(new CharacterId(mimicCharacterId, mimicCharacterLevel), ECharacterPlaceholderSubtype.MIDDLE)
                };

                TeamInfoTemplate teamInfoTemplate = new TeamInfoTemplate(idsAndPlaceholders);
                // The chest's own items are passed as the override rewards for that battle.
                OverrideRewardsInfo overrideRewardsInfo = new OverrideRewardsInfo(true, this.chestInfo.items);

                bool replacementOk = RogueLikeController.Swapper.UpdateBattleWithEnemies(this.tile, teamInfoTemplate, overrideRewardsInfo);
                // If the swap fails, the chest counts as spent: the tile is marked visited and the
                // position cleared, but no global buff is processed.
                if (!replacementOk)
                {
                    loadInfoMask |= this.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
                    RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
                    break;
                }

                // On success the LAST_USED position is not cleared, and the tile is queued to be
                // used again on the next frame with its new battle content.
                loadInfoMask |= ELoadInfoMask.LOCATION;
                loadInfoMask |= this.ProcessGlobalBuff();
                RogueLikeController.UseTileNextFrame(this.tile);
                break;

            // CLOSED and LOCKED arrive here when the player leaves; only the position is cleared
            // and the tile stays unvisited.
            default:
                RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
                break;
		}

		// LOCATION is set for every state, so the returned mask is never empty.
		loadInfoMask |= ELoadInfoMask.LOCATION;
		return loadInfoMask;
	}

	/// <summary>
	/// The window is cleared first, so each state shows only its own buttons; calling this again
	/// replaces the buttons rather than adding to them.
	/// </summary>
	private void ChangeState(EChestState newState)
	{
	    this.window.Clear();

		this.curState = newState;
		switch (this.curState)
		{
			case EChestState.CLOSED:
			    this.SetLocalizedTitle("Glossary/Chest/Closed");
			    this.ChangeIcon(this.iconPrefab);
			    this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Open");
			    }, this.OnPressOpenChest);
			    this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, false, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Leave");
			    }, this.OnPressLeave);
                break;

            case EChestState.OPENED:
                this.SetLocalizedTitle("Glossary/Chest/Opened/Contains");
                this.ChangeIcon(this.iconPrefabOpened);
                List<ItemInfo> items = this.chestInfo.items;
                for (int i = 0; i < items.Count; i++)
                {
                    ItemInfo itemInfo = items[i];
                    // Each offset comes from the item's index and the last index: three items are
                    // placed with i = 0, 1 and 2 against 2. Locals declared inside the loop give
                    // each button lambda its own itemInfo and offset.
                    Vector3 offset = CalculateOffset(ERogueLikeEventStatePosition.LEFT, i, items.Count - 1);
                    this.window.AddButton<ItemEventButton>(ERogueLikeEventStatePosition.LEFT, false, GlobalAssetsController.RogueLikeEventItemButtonPrefab, x => {
			            x.SetupItem(itemInfo);
			            x.SetOffset(offset);
			        }, null);
                }

                this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Take");
			    }, this.OnPressTakeChest);
                break;

            case EChestState.OPENED_BUT_EMPTY:
                this.SetLocalizedTitle("Glossary/Chest/Opened/Empty");
                this.ChangeIcon(this.iconPrefabOpened);
                this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Leave");
			    }, this.OnPressLeave);
                break;

            case EChestState.OPENED_BUT_MIMIC:
                this.SetLocalizedTitle("Glossary/Chest/Opened/Mimic");
                this.ChangeIcon(this.iconPrefabOpenedMimic);
                this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Attack");
			    }, this.OnPressAttackMimic);
                break;

            case EChestState.LOCKED:
                this.SetLocalizedTitle("Glossary/Chest/Locked");
                this.ChangeIcon(this.iconPrefabLocked);
                // The key button shows the configured key item and required amount; whether the
                // player holds enough keys is checked only when the button is pressed.
                BaseItemEntity chestKeyItemEntity = GameDictionaries.GetBaseItemEntityById(BuiltinSettingsController.GameplayChestKeyItemId);
                this.window.AddButton<UseItemEventButton>(ERogueLikeEventStatePosition.LEFT, false, GlobalAssetsController.RogueLikeEventUseItemButtonPrefab, x => {
			        x.SetupItem(chestKeyItemEntity, BuiltinSettingsController.GameplayChestKeyAmountRequired, "Glossary/Action/Breaking");
			    }, this.OnPressUnlockByItem);
                this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, x => {
			        x.SetupLocalizedText("Glossary/Action/Leave");
			    }, this.OnPressLeave);
                break;
        }
	}

    private void OnPressOpenChest(CommonEventButton button)
    {
        this.OpenChest(this.useAudioClip);
    }

    private void OnPressTakeChest(CommonEventButton button)
    {
        this.Deactivate();
    }

    private void OnPressAttackMimic(CommonEventButton button)
    {
        this.Deactivate();
    }
    
    private void OnPressLeave(CommonEventButton button)
    {
        this.Deactivate();
    }

    /// <summary>
    /// Takes the required number of key items from BACKPACK or CARGO. If the chest is already
    /// unlocked, or the removal fails, nothing changes and the window stays as it is.
    /// </summary>
    private void OnPressUnlockByItem(UseItemEventButton button)
    {
        bool unlocked = false;
        
        if (this.chestInfo.isLocked)
        {
            QueryFindRequiredInventoryItem result = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayChestKeyItemId, BuiltinSettingsController.GameplayChestKeyAmountRequired, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO);
            bool removed = GamerController.gamer.inventoryInfo.RemoveItem(result);
            if (removed)
            {
                unlocked = true;
            }
        }
        
        if (unlocked)
        {
            this.chestInfo.Unlock();
            // Saving location and inventory right after unlocking stores the spent keys and the
            // unlocked chest before the open outcome is rolled.
            GamerController.gamer.Save(ELoadInfoMask.LOCATION | ELoadInfoMask.INVENTORY, RogueLikeController.LocationId);

            this.OpenChest(this.unlockAudioClip);
        }
    }

    /// <summary>
    /// The mimic roll comes first, so any chest, with items or empty, can become a mimic; only when
    /// the roll fails does the item count choose between OPENED and OPENED_BUT_EMPTY.
    /// </summary>
    private void OpenChest(AudioClip openAudioClip)
    {
        this.window.RunFlashEffect();

        if (Randomx.Random100(BuiltinSettingsController.RogueLikeEventChestMimicChance100))
        {
            this.ChangeState(EChestState.OPENED_BUT_MIMIC);
        }
        else if (this.chestInfo.items.Count > 0)
        {
            this.ChangeState(EChestState.OPENED);
        }
        else
        {
            this.ChangeState(EChestState.OPENED_BUT_EMPTY);
        }

        // The sound plays after the new state's window has been built.
        GlobalSoundController.PlayCustomSound(openAudioClip);
    }
}
