/// <summary>
/// Pairs a quest type with an id within that type.
/// </summary>
public struct QuestId {
    public EQuestType type;
    public int id;

    public QuestId(EQuestType questType, int questId) {
        type = questType;
        id = questId;
    }
}
