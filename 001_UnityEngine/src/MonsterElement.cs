/*
 * A monster id with an unsigned amount, stored as an int and then a uint, eight bytes in all.
 */
using System.IO;

public class MonsterElement : IBinarySerializable
{
    public MonsterElement()
    {
    }

    public int monsterId { get; set; }
    public uint amount { get; set; }

    public void Load(BinaryReader reader)
    {
        monsterId = reader.ReadInt32();
        amount = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(monsterId);
        writer.Write(amount);
    }
}
