/*
 * The ability's cooldown lives in the CharacterInfo, not in this object. CreateAbility picks a
 * subclass from the effect type. Use runs the subclass's OnUse and, only on reported success,
 * restarts the cooldown and flags the party for saving. Each finished map turn lowers the cooldown
 * by one and reports the state through onStateChanged. Selection is a flag set by StartSelect and
 * CancelSelect, and onSelected fires only when it actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary> A party member's ability on the rogue-like map: used from the HUD or an event, then cooling down one step a turn (kept in CharacterInfo). </summary>
public abstract class AbstractRogueLikeAbility
{
	protected List<RogueLikeTile> targetingList = new List<RogueLikeTile>();

	public Action<bool, int> onStateChanged;
	public Action<bool> onSelected;

	protected AbstractRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity)
	{
		this.characterInfo = characterInfo;
		this.entity = entity;
		// The constructor subscribes to a static event, so the ability stays referenced until
		// Dispose unsubscribes it, either directly or from OnTurnDone.
		RogueLikeController.onRogueLikeMapTurnDone += OnTurnDone;
	}

	public CharacterInfo characterInfo { get; private set; }
	public RogueLikeAbilityEntity entity { get; private set; }
	public ERogueLikeAbilityEffectType abilityType => entity.Effect.effectType;
	public abstract ERogueLikeAbilityUseType abilityUseType { get; }
	public virtual bool abilityUseCloseEventWindow => false;
	public int cooldown => characterInfo.abilityCooldown;
	public bool isReady => cooldown <= 0 && characterInfo.isAlive;
	public bool isSelected { get; private set; }

	public static AbstractRogueLikeAbility CreateAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity)
	{
		if (entity == null || entity.Effect == null)
		{
			return null;
		}
		switch (entity.Effect.effectType)
		{
			case ERogueLikeAbilityEffectType.SHOW_TILES_OF_INTEREST:
				return new ShowTilesOfInterestRogueLikeAbility(characterInfo, entity);
			case ERogueLikeAbilityEffectType.IGNORE_BATTLE:
				return new IgnoreBattleRogueLikeAbility(characterInfo, entity);
			case ERogueLikeAbilityEffectType.INSTANT_ACTIONS:
				return new InstantActionsRogueLikeAbility(characterInfo, entity);
			case ERogueLikeAbilityEffectType.DAMAGE_BATTLE:
				return new DamageBattleRogueLikeAbility(characterInfo, entity);
		}
		// An effect type with no case here yields null, as does a missing entity or effect.
		return null;
	}

	/// <summary> Whether the ability applies to an event of this tile type (passive abilities in battle events). </summary>
	public virtual bool CheckType(ERogueLikeTileType type)
	{
		return true;
	}

	public bool CanSelect()
	{
		return isReady && !isSelected;
	}

	public void StartSelect()
	{
		SetSelected(true);
	}

	public void CancelSelect()
	{
		SetSelected(false);
	}

	/// <summary> Applies the ability to the tile; on success starts the cooldown. </summary>
	public IEnumerator Use(RogueLikeTile tile, RogueLikeAbilityResult result)
	{
		if (!isReady)
		{
			yield break;
		}
		yield return OnUse(tile, result);
		if (result.result)
		{
			// The cooldown is written only after OnUse has finished and reported success. A failed
			// use leaves the ability ready.
			characterInfo.SetAbilityCooldown(entity.Cooldown);
			result.saveMask |= ELoadInfoMask.PARTY;
			NotifyState();
		}
	}

	protected abstract IEnumerator OnUse(RogueLikeTile tile, RogueLikeAbilityResult result);

	protected virtual void CollectTargets(RogueLikeTile tile, ref List<RogueLikeTile> targets)
	{
		targets.Clear();
		targets.Add(tile);
	}

	protected virtual void ClearTargetingList()
	{
		targetingList.Clear();
	}

	public void Dispose()
	{
		RogueLikeController.onRogueLikeMapTurnDone -= OnTurnDone;
		OnDispose();
	}

	protected virtual void OnDispose()
	{
		CancelSelect();
	}

	private void SetSelected(bool value)
	{
		if (isSelected == value)
		{
			return;
		}
		isSelected = value;
		if (onSelected != null)
		{
			onSelected(value);
		}
	}

	private void OnTurnDone(ERogueLikeTileType tileType, int turnsCount)
	{
		// If the controller no longer returns this object for the hero, the ability has been
		// replaced. It then unsubscribes itself and skips the countdown.
		if (RogueLikeController.GetRogueLikeAbilityByCharacterBaseId(characterInfo.baseId) != this)
		{
			Dispose();
			return;
		}
		if (cooldown > 0)
		{
			// Example: a cooldown of 3 becomes 2, 1, 0 over three turns; at 0 isReady turns true
			// again if the hero is alive.
			characterInfo.SetAbilityCooldown(cooldown - 1);
		}
		NotifyState();
	}

	private void NotifyState()
	{
		if (onStateChanged != null)
		{
			onStateChanged(isReady, cooldown);
		}
	}
}
