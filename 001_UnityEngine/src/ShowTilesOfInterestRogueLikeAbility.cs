/*
 * Plays a sound and a VFX at the chosen tile, then marks as KNOWN each event tile within the
 * effect radius that is not known yet, opening its fog view. The save mask gathers what each
 * AddMark returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Reveals the event tiles around the chosen tile within the effect's radius. </summary>
public class ShowTilesOfInterestRogueLikeAbility : AbstractSelectRogueLikeAbility
{
	public ShowTilesOfInterestRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity) : base(characterInfo, entity)
	{
	}

	public override ERogueLikeAbilityUseType abilityUseType => ERogueLikeAbilityUseType.SELECT_TILE;

	protected override IEnumerator OnUse(RogueLikeTile tile, RogueLikeAbilityResult result)
	{
		if (tile == null)
		{
			// A null tile ends the ability without setting result.result.
			yield break;
		}
		RogueLikeAbilityEffectElement effect = entity.Effect;
		GlobalSoundController.PlaySound(effect.showTilesOfInterest_soundId);
		RogueLikeController.Vfx.ShowVFX(effect.showTilesOfInterest_vfxId, tile.transform.position, Quaternion.identity);
		List<RogueLikeTile> tiles = RogueLikeController.GetNeighbours(tile.x, tile.y, effect.showTilesOfInterest_radius);
		for (int i = 0; i < tiles.Count; i++)
		{
			RogueLikeTile target = tiles[i];
			// Tiles of type NONE and tiles already KNOWN are skipped, so a repeated use adds
			// nothing for them.
			if (target != null && target.type != ERogueLikeTileType.NONE && !target.mark.Has(ERogueLikeTileMark.KNOWN))
			{
				result.saveMask |= target.AddMark(ERogueLikeTileMark.KNOWN);
				RogueLikeFogOfWar.OpenView(target.transform, false);
			}
		}
		// The fog is applied once, after every view has been opened.
		RogueLikeFogOfWar.Apply();
		result.result = true;
	}
}
