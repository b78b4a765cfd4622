/*
 * Runs a trap map event whose trap comes from the tile's trap info and the trap dictionary. Setup
 * fails when either is missing. Activation shows the trap's title and icon, a disarm button that
 * needs a set amount of a disarm-suite item, and an interact button. Both buttons record
 * isAffected before deactivating. OnDeactivate then either applies the trap's elements to the
 * party or consumes the disarm items, and in both cases marks the tile VISITED.
 */
using System;
using UnityEngine;

public class TrapRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
	[SerializeField]
	private AudioClip useAudioClip;

	[SerializeField]
	private AudioClip neutralizeAudioClip;

	private RogueLikeTileTrapInfo trapInfo;

	private LocationTrapEntity trapEntity;

	/// <summary>
	/// True when the player triggered the trap, false when it was disarmed; read by OnDeactivate.
	/// </summary>
	private bool isAffected;

	protected override bool OnSetupState(RogueLikeTile tile)
	{
		this.trapInfo = tile.info.trap;
		bool result;
		if (this.trapInfo == null)
		{
			result = false;
		}
		else
		{
			this.trapEntity = GameDictionaries.GetEntityById<int, LocationTrapEntity>(this.trapInfo.trapId);
			result = (this.trapEntity != null);
		}
		return result;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.trapInfo = null;
		this.trapEntity = null;
	}

	protected override bool OnActivate()
	{
		base.SetLocalizedTitle(this.trapEntity.NameLocaleKey);
		GameObject icon = Resources.Load<GameObject>(this.trapEntity.EventIconName);
		this.ChangeIcon(icon);
		BaseItemEntity disarmSuiteEntity = GameDictionaries.GetBaseItemEntityById(BuiltinSettingsController.GameplayTrapDisarmSuiteItemId);
		this.window.AddButton<UseItemEventButton>(ERogueLikeEventStatePosition.LEFT, false, GlobalAssetsController.RogueLikeEventUseItemButtonPrefab, delegate(UseItemEventButton x)
		{
			x.SetupItem(disarmSuiteEntity, BuiltinSettingsController.GameplayTrapDisarmSuiteAmountRequired, "Glossary/Action/Disarm");
		}, new Action<UseItemEventButton>(this.OnPressDisarmButton));
		this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, delegate(CommonEventButton x)
		{
			x.SetupLocalizedText("Glossary/Action/Interact", new string[0]);
		}, new Action<CommonEventButton>(this.OnPressAffectButton));
		return true;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
		ELoadInfoMask eloadInfoMask = (ELoadInfoMask)0;
		if (this.isAffected)
		{
			if (this.trapEntity != null)
			{
				// The trap's elements become tasks run against the party, and their result flags
				// join the returned mask.
				ActTasks actTasks = ActTasks.Create(StaticCharacters.EMPTY, this.trapEntity.Elements);
				eloadInfoMask |= actTasks.Run(GamerController.gamer.partyInfo.party);
			}
			else
			{
				this.logger.Error("OnDeactivate: " + TypeOf<LocationTrapEntity>.Name + " not found for id=" + this.trapInfo.trapId);
			}
			GlobalSoundController.PlayCustomSound(this.useAudioClip);
		}
		else
		{
			// Disarm path: finds the required disarm-suite amount across backpack and cargo and
			// removes it from the inventory.
			QueryFindRequiredInventoryItem value = GamerController.gamer.inventoryInfo.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayTrapDisarmSuiteItemId, (uint)BuiltinSettingsController.GameplayTrapDisarmSuiteAmountRequired, new EInventoryLocation[]
			{
				EInventoryLocation.BACKPACK,
				EInventoryLocation.CARGO
			});
			GamerController.gamer.inventoryInfo.RemoveItem(value);
			eloadInfoMask |= ELoadInfoMask.INVENTORY;
		}
		eloadInfoMask |= base.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
		RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
		eloadInfoMask |= ELoadInfoMask.LOCATION;
		return eloadInfoMask;
	}

	private void OnPressAffectButton(CommonEventButton button)
	{
		// Presses are ignored while an effect plays, so a dissolve already under way cannot
		// trigger a second deactivation.
		if (!base.isAnyEffectPlaying)
		{
			this.isAffected = true;
			this.Deactivate();
		}
	}

	private void OnPressDisarmButton(UseItemEventButton button)
	{
		if (!base.isAnyEffectPlaying)
		{
			this.isAffected = false;
			// Deactivate runs as the dissolve callback, after the dissolve finishes, rather than
			// immediately.
			this.window.RunDissolveEffect(1f, new Action(this.Deactivate));
			GlobalSoundController.PlayCustomSound(this.neutralizeAudioClip);
			if (base.isAnyEffectPlaying)
			{
				this.window.RunFlashEffect();
			}
		}
	}
}
