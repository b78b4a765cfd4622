/*
 * Passive rogue-like ability for battle and boss tiles that wounds enemies before the fight. It
 * picks up to damageBattle_targetsCount distinct enemies that are not fully damaged and raises
 * each one's damaged share by damageBattle_damagePercent01, capped at 1. The new values are
 * written back into the tile's battle info and reported through onEnemyDamaged. It also marks the
 * location for saving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Wounds some enemies of a battle tile before the fight, by a share of their health. </summary>
public class DamageBattleRogueLikeAbility : AbstractRogueLikeAbility
{
	public DamageBattleRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity) : base(characterInfo, entity)
	{
	}

	public override ERogueLikeAbilityUseType abilityUseType => ERogueLikeAbilityUseType.PASSIVE;

	public override bool CheckType(ERogueLikeTileType type)
	{
		return type == ERogueLikeTileType.BATTLE || type == ERogueLikeTileType.BOSS;
	}

	protected override IEnumerator OnUse(RogueLikeTile tile, RogueLikeAbilityResult result)
	{
		if (tile == null || !CheckType(tile.type))
		{
			yield break;
		}
		RogueLikeAbilityEffectElement effect = entity.Effect;
		RogueLikeTileBattleInfo battle = tile.info.battle;
		List<int> targets = new List<int>();
		for (int i = 0; i < battle.enemies.Count; i++)
		{
			// damaged is a share of health where 1 is the cap. Enemies already at 1 are never
			// candidates, so the ability cannot pick them.
			if (battle.enemies[i].damaged < 1f)
			{
				targets.Add(i);
			}
		}
		GlobalSoundController.PlaySound(effect.damageBattle_soundId);
		// The loop stops when the target count is reached or when no candidates are left, so a
		// count above the number of candidates just hits them all.
		for (int n = 0; n < effect.damageBattle_targetsCount && targets.Count > 0; n++)
		{
			int idx = targets[Randomx.Range(targets.Count)];
			// Remove takes the index value, not a position. The list holds distinct indices, so
			// exactly the picked enemy leaves the pool and cannot be picked twice.
			targets.Remove(idx);
			CharacterIdAndPlaceholderAndHealth enemy = battle.enemies[idx];
			CharacterIdAndPlaceholder id = new CharacterIdAndPlaceholder(enemy.id, enemy.placeholderSubtype);
			// For example, damaged 0.8 plus a percent of 0.3 gives min(1, 1.1) = 1.
			battle.enemies[idx] = new CharacterIdAndPlaceholderAndHealth(id, Mathf.Min(1f, enemy.damaged + effect.damageBattle_damagePercent01));
			if (battle.onEnemyDamaged != null)
			{
				// The listener gets the percent as a whole number, so 0.25 becomes 25.
				battle.onEnemyDamaged(idx, Mathf.RoundToInt(effect.damageBattle_damagePercent01 * 100f), battle.enemies[idx]);
			}
			result.saveMask |= ELoadInfoMask.LOCATION;
			// result stays untouched when there was no candidate, even though the sound at the top
			// has already played.
			result.result = true;
		}
	}
}
