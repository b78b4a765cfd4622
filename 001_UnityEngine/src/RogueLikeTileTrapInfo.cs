using System.IO;
using System.Runtime.Serialization;

/// <summary> The trap of a tile: which entity it shows. </summary>
public class RogueLikeTileTrapInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int trapId { get; private set; }

	public void Update(int trapId)
	{
		this.trapId = trapId;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		trapId = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(trapId);
	}
}
