/*
 * An NPC's dictionary record. On top of the base character data it adds its type, church
 * placeholder, default dialogue key, quest ids and blacksmith recipe ids, and it reads and writes
 * them in binary after the base fields.
 */
using System.IO;

[System.Serializable]
public class NPCEntity : BaseCharacterEntity
{
    public ENPCType NPCType { get; set; }

    public string ChurchPlaceholderName { get; set; }

    public string ChurchDialogueDefaultLocaleKey { get; set; }

    public int[] ChurchQuestIds { get; set; }

    public int[] BlacksmithRecipeIds { get; set; }

    public NPCEntity()
    {
        // Strings and arrays start empty rather than null, so writing a fresh entity does not fail
        // on null strings.
        Level = 1;
        ChurchPlaceholderName = string.Empty;
        ChurchDialogueDefaultLocaleKey = string.Empty;
        ChurchQuestIds = new int[0];
        BlacksmithRecipeIds = new int[0];
    }

    public override void Load(BinaryReader reader)
    {
        // Load must read the fields in the same order Save writes them, after the base fields;
        // changing either side alone breaks existing data.
        base.Load(reader);

        // The type is stored as one byte, so its values must fit in 0 to 255.
        NPCType = (ENPCType) reader.ReadByte();
        ChurchPlaceholderName = reader.ReadString();
        ChurchDialogueDefaultLocaleKey = reader.ReadString();
        ChurchQuestIds = reader.ReadArray<int>();
        BlacksmithRecipeIds = reader.ReadArray<int>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write((byte) NPCType);
        writer.Write(ChurchPlaceholderName);
        writer.Write(ChurchDialogueDefaultLocaleKey);
        writer.Write(ChurchQuestIds);
        writer.Write(BlacksmithRecipeIds);
    }
}
