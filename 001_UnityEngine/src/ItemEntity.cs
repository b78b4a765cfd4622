/*
 * Adds an item type to the base item record; Save writes it as one byte after the base fields, and
 * Load reads it back in that order.
 */
using System.IO;

public class ItemEntity : BaseItemEntity
{
    public ItemEntity()
    {
    }

    public EItemType ItemType { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        ItemType = (EItemType)reader.ReadByte();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write((byte)ItemType);
    }
}
