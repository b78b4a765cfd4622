using System.Collections.Generic;

/// <summary> The craft part opened with a list of recipes (a blacksmith's), optionally only the known ones. </summary>
public class CraftManagementWindowState : EmptyManagementWindowState
{
	public List<CraftEntity> entities { get; private set; }
	public bool checkRecipeRequired { get; private set; }

	public CraftManagementWindowState(bool available, bool enabled, List<CraftEntity> entities, bool checkRecipeRequired) : base(EManagementWindowState.CRAFT, available, enabled)
	{
		this.entities = entities;
		this.checkRecipeRequired = checkRecipeRequired;
	}
}
