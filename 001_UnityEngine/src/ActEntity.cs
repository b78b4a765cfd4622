/*
 * Stores an act: after the base entity fields it reads and writes a name locale key, then an array
 * of location ids, in that order.
 */
using System.IO;

public class ActEntity : BaseEntity
{
    /// <summary>
    /// LocationIds stays null until Load or an assignment sets it.
    /// </summary>
    public ActEntity()
    {
        NameLocaleKey = string.Empty;
    }

    public string NameLocaleKey { get; set; }
    public int[] LocationIds { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        NameLocaleKey = reader.ReadString();
        LocationIds = reader.ReadArray<int>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(NameLocaleKey);
        writer.Write(LocationIds);
    }
}
