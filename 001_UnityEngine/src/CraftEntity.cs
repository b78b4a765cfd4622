/*
 * Craft record holding a kind, default and hidden flags, the result item id and an ItemElement
 * list, written after the BaseEntity fields in the order Load reads them.
 */
using System.IO;

[System.Serializable]
public class CraftEntity : BaseEntity
{
    public ECraftType Type { get; set; }

    public bool IsDefault { get; set; }

    public bool IsHidden { get; set; }

    public int ResultItemId { get; set; }

    public ItemElement[] Elements { get; set; }

    public CraftEntity()
    {
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        // The craft type is one byte, so its values must stay within 0 to 255.
        Type = (ECraftType) reader.ReadByte();
        IsDefault = reader.ReadBoolean();
        IsHidden = reader.ReadBoolean();
        ResultItemId = reader.ReadInt32();
        Elements = reader.ReadArray<ItemElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write((byte) Type);
        writer.Write(IsDefault);
        writer.Write(IsHidden);
        writer.Write(ResultItemId);
        writer.Write(Elements);
    }
}
