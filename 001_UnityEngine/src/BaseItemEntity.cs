/*
 * Abstract base for items that adds locale keys, an icon, a cost and an equipment slot after the
 * BaseEntity fields. The constructor empties the strings so a new item can be saved without
 * assigning each of them.
 */
using System.IO;

[System.Serializable]
public abstract class BaseItemEntity : BaseEntity
{
    public BaseItemEntity()
    {
        NameLocaleKey = string.Empty;
        HistoryLocaleKey = string.Empty;
        DescriptionLocaleKey = string.Empty;
        IconName = string.Empty;
    }

    public string NameLocaleKey { get; set; }

    public string HistoryLocaleKey { get; set; }

    public string DescriptionLocaleKey { get; set; }

    public string IconName { get; set; }

    public int Cost { get; set; }

    public EItemSlot Slot { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        NameLocaleKey = reader.ReadString();
        HistoryLocaleKey = reader.ReadString();
        DescriptionLocaleKey = reader.ReadString();
        IconName = reader.ReadString();
        Cost = reader.ReadInt32();
        // The slot travels as one byte, so its numeric value must fit in 0 to 255 to survive a
        // save and load.
        Slot = (EItemSlot) reader.ReadByte();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(NameLocaleKey);
        writer.Write(HistoryLocaleKey);
        writer.Write(DescriptionLocaleKey);
        writer.Write(IconName);
        writer.Write(Cost);
        writer.Write((byte) Slot);
    }
}
