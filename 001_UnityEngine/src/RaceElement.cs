/*
 * A race id with an unsigned amount, stored as an int and then a uint, eight bytes in all.
 */
using System.IO;

public class RaceElement : IBinarySerializable
{
    public RaceElement()
    {
    }

    public int raceId { get; set; }
    public uint amount { get; set; }

    public void Load(BinaryReader reader)
    {
        raceId = reader.ReadInt32();
        amount = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(raceId);
        writer.Write(amount);
    }
}
