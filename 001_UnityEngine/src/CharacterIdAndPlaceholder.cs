/// <summary> A character to spawn and the placeholder it asks for. </summary>
public struct CharacterIdAndPlaceholder
{
	public CharacterId id;
	public ECharacterPlaceholderSubtype placeholderSubtype;

	public CharacterIdAndPlaceholder(CharacterId id, ECharacterPlaceholderSubtype placeholderSubtype)
	{
		this.id = id;
		this.placeholderSubtype = placeholderSubtype;
	}

	public int baseId { get { return id.baseId; } }
	public int level { get { return id.level; } }
}
