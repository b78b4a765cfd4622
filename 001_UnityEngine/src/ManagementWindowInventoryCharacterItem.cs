/*
 * Character entry for the inventory view, whose group is its own type.
 */
using UnityEngine;

public class ManagementWindowInventoryCharacterItem : AbstractManagementWindowCharacterItem
{
	public override object group {
		get { return typeof(ManagementWindowInventoryCharacterItem); }
	}
}
