/*
 * Identifies a dialogue speaker by a speaker type and a numeric id, stored as one byte followed by
 * a four-byte int.
 */
using System.IO;

public class SpeakerElement : IBinarySerializable
{
    public SpeakerElement()
    {
    }

    /// <summary>
    /// When only the type is given, speakerTypeId defaults to 0.
    /// </summary>
    public SpeakerElement(
        EDialogueSpeakerType speakerType,
        int speakerTypeId = 0)
    {
        this.speakerType = speakerType;
        this.speakerTypeId = speakerTypeId;
    }

    public EDialogueSpeakerType speakerType { get; set; }
    public int speakerTypeId { get; set; }

    public void Load(BinaryReader reader)
    {
        speakerType = (EDialogueSpeakerType)reader.ReadByte();
        speakerTypeId = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)speakerType);
        writer.Write(speakerTypeId);
    }
}
