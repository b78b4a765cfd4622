/*
 * Handles quest states that require killing set amounts of monsters of given races. Completion
 * needs the state's kill count for each race to reach its amount. Progress is one "have/need"
 * string per target. Notify changes nothing, and completing uses only the base behaviour.
 */
using System.Collections.Generic;

public class BattleKillsByRaceIdQuestHandler : AbstractRogueLikeQuestHandler
{
    public BattleKillsByRaceIdQuestHandler() : base(ELocationQuestType.BATTLE_KILLS_BY_RACE_ID, ELoadInfoMask.GAMER_INFO | ELoadInfoMask.ROGUE_INFO)
    {
    }

    protected override void OnNotify(QuestStateInfo stateInfo, QuestElement element)
    {
    }

    protected override void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result)
    {
        for (int i = 0; i < element.battleKillsByRaceId_targets.Length; ++i)
        {
            var target = element.battleKillsByRaceId_targets[i];
            // A completed state reports the full amount, e.g. "4/4", without reading the race
            // counter.
            if (stateInfo.isCompleted)
            {
                var str = target.amount + "/" + target.amount;
                result.Add(str);
            }
            else
            {
                // Example: 2 kills for a race needing 6 gives "2/6"; counts above the amount are
                // shown uncapped.
                long totalAmount = stateInfo.GetKillsByRaceId(target.raceId);
                var str = totalAmount + "/" + target.amount;
                result.Add(str);
            }
        }
    }

    /// <summary>
    /// Returns false at the first race below its amount; an empty target list counts as complete.
    /// </summary>
    protected override bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        for (int i = 0; i < element.battleKillsByRaceId_targets.Length; ++i)
        {
            var target = element.battleKillsByRaceId_targets[i];

            long totalAmount = stateInfo.GetKillsByRaceId(target.raceId);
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
