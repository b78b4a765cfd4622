/*
 * A named set of global buff modifiers stored as a binary record: the base fields first, then the
 * name key, then the modifier array.
 */
using System.IO;

public class GlobalBuffEntity : BaseEntity
{
    /// <summary>
    /// NameLocaleKey starts empty rather than null because BinaryWriter.Write(string) throws on
    /// null.
    /// </summary>
    public GlobalBuffEntity() { NameLocaleKey = string.Empty; }
    public string NameLocaleKey { get; set; }
    public GlobalBuffModifierElement[] Elements { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        NameLocaleKey = reader.ReadString();
        Elements = reader.ReadArray<GlobalBuffModifierElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(NameLocaleKey);
        writer.Write(Elements);
    }
}
