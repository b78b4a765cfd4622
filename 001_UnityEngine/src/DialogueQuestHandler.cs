/*
 * Handles dialogue quest states. It tracks nothing and reports no progress, so IsComplete is true
 * whenever the state and definition pass the base checks. Completing marks the state done and
 * saves gamer and roguelike data.
 */
using System.Collections.Generic;

public class DialogueQuestHandler : AbstractRogueLikeQuestHandler
{
    public DialogueQuestHandler() : base(ELocationQuestType.DIALOGUE, ELoadInfoMask.GAMER_INFO | ELoadInfoMask.ROGUE_INFO)
    {
    }

    protected override void OnNotify(QuestStateInfo stateInfo, QuestElement element)
    {
        // do nothing here
    }

    protected override void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result)
    {
        // do nothing here
    }

    protected override bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        // always complete because of player's interaction
        return true;
    }

    protected override void OnComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        base.OnComplete(stateInfo, element);
    }
}
