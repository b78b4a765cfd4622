/*
 * Holds one difficulty setting of a location: the default quest name and description keys, a boss
 * with its room and placeholder type, enemy ids and three level values. These are serialized after
 * the base fields.
 */
using System.IO;

public class LocationDifficultyEntity : BaseEntity
{
    /// <summary>
    /// The defaults keep both strings non-null for BinaryWriter.Write and give EnemyIds two zero
    /// slots; Load replaces the array with whatever length the stream holds.
    /// </summary>
    public LocationDifficultyEntity()
    {
        DefaultQuestNameLocaleKey = string.Empty;
        DefaultQuestDescriptionLocaleKey = string.Empty;
        BossId = 0;
        EnemyIds = new int[2] { 0, 0 };
    }

    public string DefaultQuestNameLocaleKey { get; set; }
    public string DefaultQuestDescriptionLocaleKey { get; set; }

    public int BossId { get; set; }
    public int BossRoomId { get; set; }

    public ECharacterPlaceholderSubtype BossPlaceholderType { get; set; }

    public int[] EnemyIds { get; set; }

    public int Level1 { get; set; }
    public int Level2 { get; set; }
    public int Level3 { get; set; }

    /// <summary>
    /// BossPlaceholderType is stored as one byte, so its values must fit 0 to 255. The three level
    /// ints come last and must stay in the order Level1, Level2, Level3 in both methods.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        DefaultQuestNameLocaleKey = reader.ReadString();
        DefaultQuestDescriptionLocaleKey = reader.ReadString();
        BossId = reader.ReadInt32();
        BossRoomId = reader.ReadInt32();
        BossPlaceholderType = (ECharacterPlaceholderSubtype)reader.ReadByte();
        EnemyIds = reader.ReadArray<int>();
        Level1 = reader.ReadInt32();
        Level2 = reader.ReadInt32();
        Level3 = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(DefaultQuestNameLocaleKey);
        writer.Write(DefaultQuestDescriptionLocaleKey);
        writer.Write(BossId);
        writer.Write(BossRoomId);
        writer.Write((byte)BossPlaceholderType);
        writer.Write(EnemyIds);
        writer.Write(Level1);
        writer.Write(Level2);
        writer.Write(Level3);
    }
}
