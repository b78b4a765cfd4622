/*
 * Character entry for the party view, whose group is its own type.
 */
using UnityEngine;

public class ManagementWindowPartyCharacterItem : AbstractManagementWindowCharacterItem
{
	public override object group {
		get { return typeof(ManagementWindowPartyCharacterItem); }
	}
}
