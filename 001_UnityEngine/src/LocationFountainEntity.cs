/*
 * A named fountain holding a list of action elements, stored after the base fields as the name key
 * followed by the array.
 */
using System.IO;

public class LocationFountainEntity : BaseEntity
{
    /// <summary>
    /// NameLocaleKey starts empty because BinaryWriter.Write(string) throws on null.
    /// </summary>
    public LocationFountainEntity() { NameLocaleKey = string.Empty; }

    public string NameLocaleKey { get; set; }
    public ActionElement[] Elements { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        NameLocaleKey = reader.ReadString();
        Elements = reader.ReadArray<ActionElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(NameLocaleKey);
        writer.Write(Elements);
    }
}
