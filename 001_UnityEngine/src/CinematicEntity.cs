/*
 * Cinematic record that adds a prefab path string after the BaseEntity fields; the path stays null
 * until it is assigned or loaded.
 */
using System.IO;

[System.Serializable]
public class CinematicEntity : BaseEntity
{
    public string PrefabPath { get; set; }

    public CinematicEntity()
    {
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        PrefabPath = reader.ReadString();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(PrefabPath);
    }
}
