/*
 * Abstract base for audio entries that adds a name, a prefab name and a UsePrefabName flag,
 * appended after the BaseEntity fields in the binary stream.
 */
using System.IO;

[System.Serializable]
public abstract class BaseAudioEntity : BaseEntity
{
    public string Name { get; set; }

    public string PrefabName { get; set; }

    public bool UsePrefabName { get; set; }

    /// <summary>
    /// Strings start empty rather than null so a freshly built entry can be saved, because
    /// BinaryWriter.Write(string) throws on null.
    /// </summary>
    public BaseAudioEntity()
    {
        Name = string.Empty;
        PrefabName = string.Empty;
        UsePrefabName = true;
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        Name = reader.ReadString();
        PrefabName = reader.ReadString();
        UsePrefabName = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(Name);
        writer.Write(PrefabName);
        writer.Write(UsePrefabName);
    }
}
