/*
 * A quest given by an NPC; it saves that NPC's base id after the base fields. When the reward is
 * claimed, it looks up the NPCQuestEntity by quest id, processes its rewards and records the quest
 * as completed.
 */
using System.IO;

public class NPCQuestInfo:AbstractQuestInfo {
    public NPCQuestInfo() { }

    public NPCQuestInfo(int questId, int npcBaseId) : base(questId) {
        this.npcBaseId = npcBaseId;
    }
    public override EQuestType questType { get { return EQuestType.NPC; } }

    public int npcBaseId { get; private set; }

    public override void Load(BinaryReader reader) {
        base.Load(reader);
        npcBaseId = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer) {
        base.Save(writer);
        writer.Write(npcBaseId);
    }

    public override bool OnComplete(out ELoadInfoMask saveMask) {
        var questEntity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(questId);

        // With no matching entity the claim fails, and the status stays COMPLETED.
        if(questEntity == null) {
            saveMask = 0;
            return false;
        }

        saveMask = ELoadInfoMask.QUESTS;

        saveMask |= QuestProcessor.ProcessRewards(questEntity.Rewards);

        GamerController.gamer.questsInfo.AddCompletedQuest(questType, questId);

        return true;
    }
}
