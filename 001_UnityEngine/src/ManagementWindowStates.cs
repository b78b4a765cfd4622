using System.Collections.Generic;

/// <summary> How a caller opens the parts of the management window: one state per part, found by its type. </summary>
public class ManagementWindowStates
{
	private readonly List<IManagementWindowState> states;

	private ManagementWindowStates(IManagementWindowState[] states)
	{
		this.states = new List<IManagementWindowState>(states);
	}

	public static ManagementWindowStates Create(params IManagementWindowState[] states)
	{
		return new ManagementWindowStates(states);
	}

	// A part the caller does not name is shown and usable: callers name only the parts they restrict or set up.
	public IManagementWindowState GetStateByStateType(EManagementWindowState stateType)
	{
		return states.Find(x => x != null && x.stateType == stateType) ?? new EmptyManagementWindowState(stateType, true, true);
	}
}
