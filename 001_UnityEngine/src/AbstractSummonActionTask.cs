// A task that brings a new character onto the field: the team of the placeholder's side gets it with full health.
public abstract class AbstractSummonActionTask : AbstractActionTask
{
	public AbstractSummonActionTask(EActionSchemeType type, Character owner) : base(type, owner)
	{
	}

	protected Character Summon(int baseId, int level, CharacterPlaceholder placeholder)
	{
		if (baseId <= 0 || placeholder == null)
		{
			logger.Error("Summon: nothing to summon, baseId=" + baseId + ", placeholder=" + placeholder);
			return null;
		}
		level = level > 0 ? level : 1;
		var team = BattleController.Team.GetTeamByType(placeholder.placeholderType.IsLeft() ? ETeamType.TEAM_LEFT : ETeamType.TEAM_RIGHT);
		int health = GameDictionaries.GetCharacterParamByCharacterEntityId(baseId, level, ECharacterParam.HP);
		return BattleController.Team.SpawnMember(new CharacterInfo(baseId, level, health), team, placeholder);
	}
}
