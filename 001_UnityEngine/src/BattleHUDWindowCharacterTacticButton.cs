/// <summary>
/// Adds no members of its own; all of its behavior comes from CommonButton.
/// </summary>
public class BattleHUDWindowCharacterTacticButton : CommonButton
{
	public BattleHUDWindowCharacterTacticButton()
	{
	}
}
