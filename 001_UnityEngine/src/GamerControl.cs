// The player's control of the left team: a click on a character uses the selected ability, item or tactic on it;
// a click on nothing (or the right button) drops the selection.
public class GamerControl : IControl
{
	public GamerControl(Team team)
	{
		this.team = team;
	}

	public EControlType controlType { get { return EControlType.GAMER; } }
	public Team team { get; private set; }

	public void Activate()
	{
		if (BattleController.Cursor != null)
		{
			BattleController.Cursor.onClick -= OnClick;
			BattleController.Cursor.onClick += OnClick;
		}
	}

	public void Deactivate()
	{
		if (BattleController.Cursor != null)
		{
			BattleController.Cursor.onClick -= OnClick;
		}
		if (team.selected != null)
		{
			team.selected.StopActions();
		}
	}

	public void OnUpdate()
	{
	}

	private void OnClick(Character target)
	{
		Character member = team.selected;
		if (member == null || member.isActionRunning)
		{
			return;
		}
		if (target == null || target.placeholder == null)
		{
			member.StopActions();
			return;
		}
		if (member.hasSelectedAbility)
		{
			member.selectedAbility.Use(target.placeholder);
		}
		else if (member.hasSelectedItem)
		{
			member.selectedItem.Use(member, target);
		}
		else if (member.hasSelectedTactic)
		{
			member.selectedTactic.Use(member, target.placeholder);
		}
	}
}
