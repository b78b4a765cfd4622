/*
 * Describes one character stat: which parameter, whether it has a debuff form, and its buff and
 * debuff icon names, all after the BaseEntity fields.
 */
using System.IO;

[System.Serializable]
public class CharacterParamEntity : BaseEntity
{
    public ECharacterParam Param { get; set; }

    public bool HasDebuff { get; set; }

    public string BuffIconName { get; set; }

    public string DebuffIconName { get; set; }

    public CharacterParamEntity()
    {
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        Param = (ECharacterParam) reader.ReadByte();

        HasDebuff = reader.ReadBoolean();

        BuffIconName = reader.ReadString();
        DebuffIconName = reader.ReadString();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write((byte) Param);

        writer.Write(HasDebuff);

        // Both icon names are written even when HasDebuff is false, so DebuffIconName must be
        // non-null for Save to succeed.
        writer.Write(BuffIconName);
        writer.Write(DebuffIconName);
    }
}
