/// <summary> The quests part: the quests of the location (if one is being played) and the NPC quests. </summary>
public class QuestsManagementWindowState : EmptyManagementWindowState
{
	public int locationId { get; private set; }

	// shouldHide: the callers' name for enabled
	public QuestsManagementWindowState(bool isAvailable, bool shouldHide, int locationId) : base(EManagementWindowState.QUESTS, isAvailable, shouldHide)
	{
		this.locationId = locationId;
	}
}
