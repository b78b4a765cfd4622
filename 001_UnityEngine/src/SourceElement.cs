/*
 * Identifies where something comes from: a source kind stored as one byte, then an int array of
 * ids.
 */
using System.IO;

[System.Serializable]
public class SourceElement : IBinarySerializable
{
    public ESourceType SourceType { get; set; }

    public int[] SourceIds { get; set; }

    public void Load(BinaryReader reader)
    {
        SourceType = (ESourceType) reader.ReadByte();
        SourceIds = reader.ReadArray<int>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte) SourceType);
        writer.Write(SourceIds);
    }
}
