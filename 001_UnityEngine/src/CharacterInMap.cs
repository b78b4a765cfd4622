/// <summary> A character standing on the rogue-like map: the party's leader or a tile's enemy. </summary>
public class CharacterInMap : AbstractCharacterIn
{
}
