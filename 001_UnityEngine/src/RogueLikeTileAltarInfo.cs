using System.IO;
using System.Runtime.Serialization;

/// <summary> The altar of a tile: which entity it shows. </summary>
public class RogueLikeTileAltarInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int altarId { get; private set; }

	public void Update(int altarId)
	{
		this.altarId = altarId;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		altarId = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(altarId);
	}
}
