/// <summary> A team member and the placeholder it asks for. </summary>
public struct CharacterInfoAndPlaceholder
{
	public CharacterInfo info;
	public ECharacterPlaceholderSubtype placeholderSubtype;

	public CharacterInfoAndPlaceholder(CharacterInfo info, ECharacterPlaceholderSubtype placeholderSubtype)
	{
		this.info = info;
		this.placeholderSubtype = placeholderSubtype;
	}
}
