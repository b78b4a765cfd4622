/*
 * One localized text entry keyed by a string Id, with Russian and English text, stored as three
 * strings in the order Id, Russian, English.
 */
using System.IO;

public class LocalizationEntity : IDictionaryEntity<string>
{
    /// <summary>
    /// Both texts start empty because BinaryWriter.Write(string) throws on null; Id has no default
    /// and must be set before Save.
    /// </summary>
    public LocalizationEntity()
    {
        Russian = string.Empty;
        English = string.Empty;
    }

    public string Id { get; set; }

    public string Russian { get; set; }
    public string English { get; set; }

    public void Load(BinaryReader reader)
    {
        Id = reader.ReadString();
        Russian = reader.ReadString();
        English = reader.ReadString();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(Id);
        writer.Write(Russian);
        writer.Write(English);
    }
}
