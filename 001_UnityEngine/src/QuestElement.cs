/*
 * Stores one quest's settings for several quest kinds as property groups, each prefixed by the
 * kind it configures, and moves them to and from a binary stream. Load reads the fields in exactly
 * the order Save writes them, so both methods must change together: adding, removing or reordering
 * a field in only one shifts every later read. Every group is written whatever questType holds.
 */
using System.IO;

[System.Serializable]
public class QuestElement : IBinarySerializable
{
    /// <summary>
    /// Persisted as one byte, so only enum values 0 through 255 survive a save and load.
    /// </summary>
    public ELocationQuestType questType { get; set; }

    // quest settings
    public string questShortDescriptionLocaleKey { get; set; }
    public bool closeAfterCompletion { get; set; }

    // questDialogue settings
    public DialogueElement[] roguelikeDialogue_phrases { get; set; }

    // questItems settings
    public QuestItemElement[] questItems_items { get; set; }
    /// <summary>
    /// Persisted as a 32-bit int, unlike questType's single byte.
    /// </summary>
    public ERogueLikeTileType questItems_from { get; set; }
    public int questItems_fromAfterCount { get; set; }
    public QuestCompletionElement questItems_completion { get; set; }

    // questKillBattle settings
    public MonsterElement[] battleKillsByMonsterId_targets { get; set; }
    public QuestCompletionElement battleKillsByMonsterId_completion { get; set; }

    public RaceElement[] battleKillsByRaceId_targets { get; set; }
    public QuestCompletionElement battleKillsByRaceId_completion { get; set; }

    // questWaitingBattleTurns settings
    public int battleWaitingTurns_turnsCount { get; set; }
    public QuestCompletionElement battleWaitingTurns_completion { get; set; }

    /// <summary>
    /// Overwrites every property from the stream, so the reader must sit at the start of data
    /// written by Save.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        // The cast accepts any byte, including values with no named enum member.
        questType = (ELocationQuestType) reader.ReadByte();
        questShortDescriptionLocaleKey = reader.ReadString();
        closeAfterCompletion = reader.ReadBoolean();
        roguelikeDialogue_phrases = reader.ReadArray<DialogueElement>();
        questItems_items = reader.ReadArray<QuestItemElement>();
        questItems_from = (ERogueLikeTileType) reader.ReadInt32();
        questItems_fromAfterCount = reader.ReadInt32();
        questItems_completion = reader.ReadSerializable<QuestCompletionElement>();
        battleKillsByMonsterId_targets = reader.ReadArray<MonsterElement>();
        battleKillsByMonsterId_completion = reader.ReadSerializable<QuestCompletionElement>();
        battleKillsByRaceId_targets = reader.ReadArray<RaceElement>();
        battleKillsByRaceId_completion = reader.ReadSerializable<QuestCompletionElement>();
        battleWaitingTurns_turnsCount = reader.ReadInt32();
        battleWaitingTurns_completion = reader.ReadSerializable<QuestCompletionElement>();
    }

    public void Save(BinaryWriter writer)
    {
        // The byte cast picks the one-byte Write overload that ReadByte in Load expects; writing
        // the enum as an int would misalign every later field.
        writer.Write((byte) questType);

        writer.Write(questShortDescriptionLocaleKey);
        writer.Write(closeAfterCompletion);
        writer.Write(roguelikeDialogue_phrases);
        writer.Write(questItems_items);
        // The int cast picks the four-byte overload that ReadInt32 in Load expects.
        writer.Write((int) questItems_from);
        writer.Write(questItems_fromAfterCount);
        writer.Write(questItems_completion);
        writer.Write(battleKillsByMonsterId_targets);
        writer.Write(battleKillsByMonsterId_completion);
        writer.Write(battleKillsByRaceId_targets);
        writer.Write(battleKillsByRaceId_completion);
        writer.Write(battleWaitingTurns_turnsCount);
        writer.Write(battleWaitingTurns_completion);
    }
}
