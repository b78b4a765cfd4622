using System.Collections;

/// <summary> Lets the party pass a battle without fighting: the tile counts as visited and its block is lifted. </summary>
public class IgnoreBattleRogueLikeAbility : AbstractRogueLikeAbility
{
	public IgnoreBattleRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity) : base(characterInfo, entity)
	{
	}

	public override ERogueLikeAbilityUseType abilityUseType => ERogueLikeAbilityUseType.PASSIVE;

	public override bool abilityUseCloseEventWindow => true;

	public override bool CheckType(ERogueLikeTileType type)
	{
		return type == ERogueLikeTileType.BATTLE;
	}

	protected override IEnumerator OnUse(RogueLikeTile tile, RogueLikeAbilityResult result)
	{
		if (tile != null && CheckType(tile.type))
		{
			result.saveMask |= RogueLikeController.UnblockTile(tile.x, tile.y, BuiltinSettingsController.GameplayBattleIgnoreBlockedRadius);
			result.result = true;
		}
		yield break;
	}
}
