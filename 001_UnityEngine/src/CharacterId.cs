/// <summary> A character entity by base id and level. </summary>
public struct CharacterId
{
	public int baseId;
	public int level;

	public CharacterId(int baseId, int level)
	{
		this.baseId = baseId;
		this.level = level;
	}

	public override string ToString() { return baseId + ":" + level; }
}
