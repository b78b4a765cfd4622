/*
 * A quest placed at a tile position on a roguelike location; it saves that position after the base
 * fields. When the reward is claimed, it looks up the LocationQuestEntity by quest id and
 * processes its rewards.
 */
using System.IO;

public class RogueLikeQuestInfo:AbstractQuestInfo {
    public RogueLikeQuestInfo() { }

    public RogueLikeQuestInfo(int questId, int turnsBeforeActivation, int x, int y) : base(questId) {
        pos = new Vector2i(x, y);
    }

    public override EQuestType questType { get { return EQuestType.ROGUELIKE; } }

    public Vector2i pos { get; private set; }

    public override void Load(BinaryReader reader) {
        base.Load(reader);
        pos = reader.ReadVector2i();
    }

    public override void Save(BinaryWriter writer) {
        base.Save(writer);
        writer.Write(pos);
    }

    public void SetPosition(int x, int y) { SetPosition(new Vector2i(x, y)); }
    public void SetPosition(Vector2i pos) { this.pos = pos; }

    public override bool OnComplete(out ELoadInfoMask saveMask) {
        var questEntity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(questId);

        // With no matching entity the claim fails.
        if(questEntity == null) {
            saveMask = 0;
            return false;
        }

        saveMask = ELoadInfoMask.LOCATION;

        saveMask |= QuestProcessor.ProcessRewards(questEntity.Rewards);

        // Only quests that are not repeatable are recorded as completed, which also adds QUESTS to
        // the mask. Repeatable ones save only location and reward data.
        if(!questEntity.IsRepeatable) {
            GamerController.gamer.questsInfo.AddCompletedQuest(questType, questId);
            saveMask |= ELoadInfoMask.QUESTS;
        }

        return true;
    }
}
