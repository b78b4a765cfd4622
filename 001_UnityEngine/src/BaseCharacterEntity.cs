/*
 * Describes a character's locale keys, prefab, race, icon names, church phrases and church head
 * icons on top of LevelBasedEntity. Load and Save first delegate to the base class, then handle
 * these fields in one fixed order that both methods must share. A subclass appends its own data
 * after them.
 */
using System.IO;

[System.Serializable]
public class BaseCharacterEntity : LevelBasedEntity
{
    public string NameLocaleKey { get; set; }

    public string DescriptionLocaleKey { get; set; }

    public string PrefabName { get; set; }

    public int RaceId { get; set; }

    public string IconName { get; set; }

    public string SmallIconName { get; set; }

    public string BestiaryIconName { get; set; }

    public string[] ChurchPhrases { get; set; }

    public ChurchHeadAssetsElement ChurchHeadAssets { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        NameLocaleKey = reader.ReadString();

        DescriptionLocaleKey = reader.ReadString();

        PrefabName = reader.ReadString();

        RaceId = reader.ReadInt32();
        IconName = reader.ReadString();

        SmallIconName = reader.ReadString();
        BestiaryIconName = reader.ReadString();

        ChurchPhrases = reader.ReadArray<string>();
        ChurchHeadAssets = reader.ReadSerializable<ChurchHeadAssetsElement>();
    }

    /// <summary>
    /// No constructor here gives the strings defaults, so each one must be assigned before saving,
    /// because BinaryWriter.Write(string) throws on null.
    /// </summary>
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(NameLocaleKey);

        writer.Write(DescriptionLocaleKey);

        writer.Write(PrefabName);

        writer.Write(RaceId);
        writer.Write(IconName);

        writer.Write(SmallIconName);
        writer.Write(BestiaryIconName);
        writer.Write(ChurchPhrases);
        writer.Write(ChurchHeadAssets);
    }
}
