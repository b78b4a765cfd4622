using System.IO;
using System.Runtime.Serialization;

/// <summary> The random event of a tile: which entity it shows. </summary>
public class RogueLikeTileRandomEventInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int randomEventId { get; private set; }

	public void Update(int randomEventId)
	{
		this.randomEventId = randomEventId;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		randomEventId = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(randomEventId);
	}
}
