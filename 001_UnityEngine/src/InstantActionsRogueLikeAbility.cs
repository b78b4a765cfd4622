using System.Collections;

/// <summary> Runs the effect's actions (healing and the like) on the party at once. </summary>
public class InstantActionsRogueLikeAbility : AbstractRogueLikeAbility
{
	public InstantActionsRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity) : base(characterInfo, entity)
	{
	}

	public override ERogueLikeAbilityUseType abilityUseType => ERogueLikeAbilityUseType.INSTANT;

	protected override IEnumerator OnUse(RogueLikeTile tile, RogueLikeAbilityResult result)
	{
		ActTasks tasks = ActTasks.Create((ICharacter)characterInfo, entity.Effect.instantActions_elements);
		result.saveMask |= tasks.Run(GamerController.gamer.partyInfo.party);
		result.result = true;
		yield break;
	}
}
