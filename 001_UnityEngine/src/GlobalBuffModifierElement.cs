/*
 * One global buff modifier holding a type, a percent value, an integer change, a usable item type
 * and a tile-type mask, stored as a fixed-size record.
 */
using System.IO;

public class GlobalBuffModifierElement : IBinarySerializable
{
    public GlobalBuffModifierElement() { }

    public EGlobalBuffModifierType Type { get; set; }

    public float PercentValue { get; set; }
    public int ChangeValue { get; set; }

    public EUsableItemType UsableType { get; set; }
    public int TileTypeMask { get; set; }

    /// <summary>
    /// Each record takes 14 bytes: 1 for Type, 4 for PercentValue, 4 for ChangeValue, 1 for
    /// UsableType and 4 for TileTypeMask.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        Type = (EGlobalBuffModifierType)reader.ReadByte();
        PercentValue = reader.ReadSingle();
        ChangeValue = reader.ReadInt32();
        UsableType = (EUsableItemType)reader.ReadByte();
        TileTypeMask = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)Type);
        writer.Write(PercentValue);
        writer.Write(ChangeValue);
        writer.Write((byte)UsableType);
        writer.Write(TileTypeMask);
    }
}
