/// <summary>
/// Management-window character row that stores the party location passed to SetupPartyCharacter,
/// publicly readable but set only there.
/// </summary>
public class ChurchCharactersCharacterItem : AbstractManagementWindowCharacterItem
{
	public override object group => TypeOf<ChurchCharactersCharacterItem>.Raw;

	public EPartyLocation characterLocation { get; private set; }

	public void SetupPartyCharacter(EPartyLocation characterLocation)
	{
		this.characterLocation = characterLocation;
	}
}
