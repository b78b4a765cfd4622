/// <summary> An NPC quest the church offers: the NPC who gives it and the quest. </summary>
public class QuestWaitingInfo
{
	public int npcBaseId { get; private set; }
	public NPCQuestEntity questEntity { get; private set; }

	public QuestWaitingInfo(int npcBaseId, NPCQuestEntity questEntity)
	{
		this.npcBaseId = npcBaseId;
		this.questEntity = questEntity;
	}
}
