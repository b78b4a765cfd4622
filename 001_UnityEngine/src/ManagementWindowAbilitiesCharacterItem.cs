/// <summary>
/// A character entry of the abilities view whose selection group is its own type.
/// </summary>
public class ManagementWindowAbilitiesCharacterItem : AbstractManagementWindowCharacterItem
{
	public override object group { get { return typeof(ManagementWindowAbilitiesCharacterItem); } }
}
