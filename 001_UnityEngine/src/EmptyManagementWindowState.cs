/// <summary> A part of the management window with no settings: shown (available) and usable (enabled) or not. </summary>
public class EmptyManagementWindowState : IManagementWindowState
{
	public EManagementWindowState stateType { get; private set; }
	public bool available { get; private set; }
	public bool enabled { get; private set; }

	public EmptyManagementWindowState(EManagementWindowState stateType, bool available, bool enabled)
	{
		this.stateType = stateType;
		this.available = available;
		this.enabled = enabled;
	}
}
