using System.IO;

/// <summary> The saved record of a location, by its entity id. </summary>
public abstract class LocationInfo : AbstractLoadInfo
{
	public const int INVALID = -1;

	public int id { get; protected set; }

	protected LocationInfo()
	{
		id = INVALID;
	}

	protected LocationInfo(int id)
	{
		this.id = id;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		id = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(id);
	}
}
