/*
 * Handles quest states that require killing set amounts of specific monsters. Completion needs
 * each target's kill count in the state to reach its amount. Progress is reported as one
 * "have/need" string per target. Notify changes nothing, and completing uses only the base
 * behaviour.
 */
using System.Collections.Generic;

public class BattleKillsByMonsterIdQuestHandler : AbstractRogueLikeQuestHandler
{
    public BattleKillsByMonsterIdQuestHandler() : base(ELocationQuestType.BATTLE_KILLS_BY_MONSTER_ID, ELoadInfoMask.GAMER_INFO | ELoadInfoMask.ROGUE_INFO)
    {
    }

    protected override void OnNotify(QuestStateInfo stateInfo, QuestElement element)
    {
    }

    protected override void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result)
    {
        for (int i = 0; i < element.battleKillsByMonsterId_targets.Length; ++i)
        {
            var target = element.battleKillsByMonsterId_targets[i];
            // A completed state reports the full amount, e.g. "5/5", without reading the kill
            // counter.
            if (stateInfo.isCompleted)
            {
                var str = target.amount + "/" + target.amount;
                result.Add(str);
            }
            else
            {
                // Example: 3 kills of a target needing 5 gives "3/5"; the count is not capped, so
                // 7 kills gives "7/5".
                long totalAmount = stateInfo.GetKillsByMonsterId(target.monsterId);
                var str = totalAmount + "/" + target.amount;
                result.Add(str);
            }
        }
    }

    /// <summary>
    /// Returns false at the first target below its amount; an empty target list counts as complete.
    /// </summary>
    protected override bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        for (int i = 0; i < element.battleKillsByMonsterId_targets.Length; ++i)
        {
            var target = element.battleKillsByMonsterId_targets[i];

            long totalAmount = stateInfo.GetKillsByMonsterId(target.monsterId);
            if (totalAmount < target.amount)
            {
                return false;
            }
        }
        return true;
    }

    protected override void OnComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        base.OnComplete(stateInfo, element);
    }
}
