/*
 * Per-character bestiary progress: a mask of revealed info and a kill count, stored as one byte
 * and a uint.
 */
using System.IO;

[System.Serializable]
public class BestiaryParam : IBinarySerializable
{
    public BestiaryParam()
    {
    }

    public BestiaryParam(ECharacterInfoMask infoMask, uint kills)
    {
        InfoMask = infoMask;
        Kills = kills;
    }

    public ECharacterInfoMask InfoMask { get; set; }

    public uint Kills { get; set; }

    public void Load(BinaryReader reader)
    {
        InfoMask = (ECharacterInfoMask) reader.ReadByte();
        Kills = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer)
    {
        // Narrowing to byte keeps only values up to 255, so mask flags beyond the low eight bits
        // would not survive the round trip.
        writer.Write((byte) InfoMask);
        writer.Write(Kills);
    }
}
