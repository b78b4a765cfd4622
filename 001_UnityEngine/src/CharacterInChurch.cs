/// <summary> A hero of the party or reserve standing in the church. </summary>
public class CharacterInChurch : AbstractCharacterIn
{
}
