using System.IO;
using System.Runtime.Serialization;

/// <summary> The fountain of a tile: which entity it shows. </summary>
public class RogueLikeTileFountainInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int fountainId { get; private set; }

	public void Update(int fountainId)
	{
		this.fountainId = fountainId;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		fountainId = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(fountainId);
	}
}
