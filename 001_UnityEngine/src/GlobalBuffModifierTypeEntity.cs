/*
 * Pairs a global buff modifier type with two locale keys, one for the buff text and one for the
 * debuff text, stored after the base entity fields.
 */
using System.IO;

public class GlobalBuffModifierTypeEntity : BaseEntity
{
    public GlobalBuffModifierTypeEntity() { }

    public EGlobalBuffModifierType Type { get; set; }
    public string BuffLocaleKey { get; set; }
    public string DebuffLocaleKey { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        Type = (EGlobalBuffModifierType)reader.ReadByte();
        BuffLocaleKey = reader.ReadString();
        DebuffLocaleKey = reader.ReadString();
    }

    /// <summary>
    /// Both keys go through BinaryWriter.Write(string), which throws on null, so each must be set
    /// before saving.
    /// </summary>
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write((byte)Type);
        writer.Write(BuffLocaleKey);
        writer.Write(DebuffLocaleKey);
    }
}
