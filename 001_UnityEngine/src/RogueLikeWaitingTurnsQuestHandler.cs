/*
 * Handles quest states that complete once a set number of battle turns has been waited. The count
 * is read from the state's BATTLE_WAITING_TURNS_COUNT counter, and progress reports the turns
 * still to wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeWaitingTurnsQuestHandler : AbstractRogueLikeQuestHandler
{
    public RogueLikeWaitingTurnsQuestHandler() : base(ELocationQuestType.ROGUELIKE_WAITING_TURNS, ELoadInfoMask.GAMER_INFO | ELoadInfoMask.ROGUE_INFO)
    {
    }

    protected override void OnNotify(QuestStateInfo stateInfo, QuestElement element)
    {
        // Raises the state's change notice only when the counter exactly equals the target, not on
        // later turns.
        if (stateInfo.GetCounter(ERogueLikeCounterType.BATTLE_WAITING_TURNS_COUNT) == element.battleWaitingTurns_turnsCount)
        {
            stateInfo.OnChanged();
        }
    }

    protected override void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result)
    {
        // Reports the turns still to wait, floored at 0: a target of 5 with 2 waited gives 3, and
        // with 7 waited gives 0.
        var turnsPassed = Mathf.Max(0, element.battleWaitingTurns_turnsCount - stateInfo.GetCounter(ERogueLikeCounterType.BATTLE_WAITING_TURNS_COUNT));
        result.Add(turnsPassed);
    }

    protected override bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        var battleWaitingTurns = stateInfo.GetCounter(ERogueLikeCounterType.BATTLE_WAITING_TURNS_COUNT);
        // Uses >= so that overshooting the target still counts as complete.
        return battleWaitingTurns >= element.battleWaitingTurns_turnsCount;
    }

    protected override void OnComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        base.OnComplete(stateInfo, element);
    }
}
