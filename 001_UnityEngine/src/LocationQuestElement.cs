/*
 * Links a quest id to an enabled flag, stored as a four-byte int followed by a one-byte bool, five
 * bytes in all.
 */
using System.IO;

public class LocationQuestElement : IBinarySerializable
{
    public LocationQuestElement() { }

    public int QuestId { get; set; }
    public bool QuestEnabled { get; set; }

    public void Load(BinaryReader reader)
    {
        QuestId = reader.ReadInt32();
        QuestEnabled = reader.ReadBoolean();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(QuestId);
        writer.Write(QuestEnabled);
    }
}
