using System.Collections.Generic;

/// <summary> Which parts of the management window a caller opens: one state per part, found by its type. </summary>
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

	public IManagementWindowState GetStateByStateType(EManagementWindowState stateType)
	{
		return states.Find(x => x != null && x.stateType == stateType);
	}
}
