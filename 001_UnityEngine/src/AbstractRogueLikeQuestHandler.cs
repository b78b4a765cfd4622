/*
 * Base for quest-state handlers. Each public entry point takes a location id, quest id and state
 * index, resolves the saved state and its static definition element through CheckIntegrity, and
 * only then passes both to the subclass hook. Validation runs in two steps. The first finds the
 * quest (NPC quests from the gamer's quest list, roguelike quests from the given location) and
 * range-checks the state index. The second checks that the state's type matches this handler,
 * loads the quest's element array from the game dictionaries and checks the element's type as
 * well. On any failure the entry point does nothing, or returns false from IsComplete.
 */
using System.Collections.Generic;

public abstract class AbstractRogueLikeQuestHandler : IRogueLikeQuestHandler
{
    protected static readonly Log4Unity logger = Log4Unity.GetLogger<AbstractRogueLikeQuestHandler>();

    public AbstractRogueLikeQuestHandler(ELocationQuestType type, ELoadInfoMask saveMask)
    {
        this.type = type;
        this.saveMask = saveMask;
    }

    public ELocationQuestType type { get; private set; }
    public ELoadInfoMask saveMask { get; private set; }

    /// <summary>
    /// Marks the state complete and saves the parts of gamer data chosen by saveMask for the
    /// current roguelike location. QuestItemsQuestHandler changes the inventory before calling
    /// this, so the save includes those changes.
    /// </summary>
    protected virtual void OnComplete(QuestStateInfo stateInfo, QuestElement element)
    {
        stateInfo.Complete();
        GamerController.gamer.Save(saveMask, RogueLikeController.LocationId);
    }

    public void Notify(int locationId, QuestId questId, int questStateIdx)
    {
        QuestStateInfo stateInfo;
        QuestElement element;
        if (!CheckIntegrity(locationId, questId, questStateIdx, out stateInfo, out element)) { return; }
        OnNotify(stateInfo, element);
    }

    public void GetProgress(int locationId, QuestId questId, int questStateIdx, ref List<object> result)
    {
        // The list is cleared first, so a failed lookup returns an empty list rather than stale
        // entries.
        result.Clear();

        QuestStateInfo stateInfo;
        QuestElement element;
        if (!CheckIntegrity(locationId, questId, questStateIdx, out stateInfo, out element)) { return; }
        OnGetProgress(stateInfo, element, ref result);
    }

    public bool IsComplete(int locationId, QuestId questId, int questStateIdx)
    {
        QuestStateInfo stateInfo;
        QuestElement element;
        if (!CheckIntegrity(locationId, questId, questStateIdx, out stateInfo, out element)) { return false; }
        return OnIsComplete(stateInfo, element);
    }

    public void Complete(int locationId, QuestId questId, int questStateIdx)
    {
        QuestStateInfo stateInfo;
        QuestElement element;
        if (!CheckIntegrity(locationId, questId, questStateIdx, out stateInfo, out element)) { return; }
        OnComplete(stateInfo, element);
    }

    /// <summary>
    /// Callers must not use the out values when this returns false. A missing location or quest
    /// returns false without a log entry, while a bad index or type is logged.
    /// </summary>
    protected bool CheckIntegrity(int locationId, QuestId questId, int questStateIdx, out QuestStateInfo questStateInfo, out QuestElement element)
    {
        questStateInfo = null;
        element = null;

        AbstractQuestInfo questInfo = null;
        // An unknown quest type leaves questInfo null, and the method then returns false below.
        switch (questId.type)
        {
            case EQuestType.NPC:
                questInfo = GamerController.gamer.questsInfo.GetQuestById(questId.id);
                break;
            case EQuestType.ROGUELIKE:
                var locationInfo = GamerController.gamer.GetLocationById(locationId);
                if (locationInfo == null) { return false; }
                questInfo = locationInfo.GetQuestById(questId.id);
                break;
        }
        if (questInfo == null) { return false; }
        // Example: with 3 states, index 3 is rejected and logged; the valid indices are 0 to 2.
        if (questStateIdx < 0 || questStateIdx >= questInfo.states.Count)
        {
            logger.Error("Process: questStateIdx (" + questStateIdx + ") must be between 0 and " + questInfo.states.Count);
            return false;
        }
        questStateInfo = questInfo.states[questStateIdx];
        return CheckIntegrity(locationId, questInfo, questStateInfo, out element);
    }

    private bool CheckIntegrity(int locationId, AbstractQuestInfo questInfo, QuestStateInfo questStateInfo, out QuestElement element)
    {
        element = null;

        // Stops a handler from processing a state of another quest type, for example a dialogue
        // handler given a kill-count state.
        if (questStateInfo.stateType != type)
        {
            logger.Error("Process: quest state type mismatch: stateInfoType=" + questStateInfo.stateType + ", handler=" + type);
            return false;
        }

        QuestElement[] experienceElements = null;
        // The definition elements come from separate dictionaries for location quests and NPC
        // quests, both looked up by questId.
        switch (questInfo.questType)
        {
            case EQuestType.ROGUELIKE:
                var locationQuestEntity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(questInfo.questId);
                if (locationQuestEntity == null)
                {
                    logger.Error("Process: locationQuestEntity is null for questId=" + questInfo.questId);
                    return false;
                }
                experienceElements = locationQuestEntity.Elements;
                break;
            case EQuestType.NPC:
                var npcQuestEntity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(questInfo.questId);
                if (npcQuestEntity == null)
                {
                    logger.Error("Process: npcQuestEntity is null for questId=" + questInfo.questId);
                    return false;
                }
                experienceElements = npcQuestEntity.Elements;
                break;
        }
        // The saved state's own stateIdx, not the caller's index, selects the definition element,
        // and it is range-checked against the definition's length.
        if (questStateInfo.stateIdx < 0 || questStateInfo.stateIdx >= experienceElements.Length)
        {
            logger.Error("Process: questStateIdx (" + questStateInfo.stateIdx + ") must be between 0 and " + experienceElements.Length);
            return false;
        }
        element = experienceElements[questStateInfo.stateIdx];

        // The definition element must also match the handler type, which catches saved state and
        // definition data that disagree.
        if (element.questType != type)
        {
            logger.Error("Process: quest state type mismatch: elementType=" + element.questType + ", handler=" + type);
            return false;
        }

        return true;
    }

    protected abstract void OnNotify(QuestStateInfo stateInfo, QuestElement element);
    protected abstract bool OnIsComplete(QuestStateInfo stateInfo, QuestElement element);
    protected abstract void OnGetProgress(QuestStateInfo stateInfo, QuestElement element, ref List<object> result);
}
