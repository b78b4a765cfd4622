using System.IO;
using System.Runtime.Serialization;

/// <summary> The camp of a tile: turns left before it can be used again. </summary>
public class RogueLikeTileCampInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int turnsPenalty { get; set; }

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		turnsPenalty = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(turnsPenalty);
	}
}
