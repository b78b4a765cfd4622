/*
 * Item id and amount pair; Load and Save are virtual so subclasses can append fields after these
 * two.
 */
using System.IO;

[System.Serializable]
public class ItemElement : IBinarySerializable
{
    public int ItemId { get; set; }

    public uint Amount { get; set; }

    public virtual void Load(BinaryReader reader)
    {
        ItemId = reader.ReadInt32();
        Amount = reader.ReadUInt32();
    }

    public virtual void Save(BinaryWriter writer)
    {
        writer.Write(ItemId);
        writer.Write(Amount);
    }
}
