/*
 * Describes one weakness kind with its icon and a Unity text color, appended after the BaseEntity
 * fields. The color goes through the reader's and writer's color helpers.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class CharacterWeaknessEntity : BaseEntity
{
    public ECharacterWeakness Weakness { get; set; }

    public string IconName { get; set; }

    public Color TextColor { get; set; }

    public CharacterWeaknessEntity()
    {
    }

    /// <summary>
    /// No defaults are set, so IconName must be assigned before Save can write it.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        Weakness = (ECharacterWeakness) reader.ReadByte();
        IconName = reader.ReadString();
        TextColor = reader.ReadColor();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write((byte) Weakness);
        writer.Write(IconName);
        writer.Write(TextColor);
    }
}
