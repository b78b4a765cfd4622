/*
 * Lazy registry of quest handlers that keeps one shared instance per ELocationQuestType.
 * GetHandler builds a handler on first request and caches it. NotifyHandler sends a quest state's
 * notification to the matching handler, using the player's current location. The cache is a plain
 * static dictionary filled on demand.
 */
using System.Collections.Generic;

public static class QuestHandlers
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(QuestHandlers));
    private static readonly Dictionary<ELocationQuestType, IRogueLikeQuestHandler> handlers = new Dictionary<ELocationQuestType, IRogueLikeQuestHandler>();

    public static IRogueLikeQuestHandler GetHandler(ELocationQuestType type)
    {
        // Unknown types are never cached, so each request for one logs again and returns null.
        if (!handlers.ContainsKey(type))
        {
            var handler = CreateHandler(type);
            if (handler == null)
            {
                return null;
            }
            // The entry is keyed by the handler's own type, which equals the requested type for
            // every handler CreateHandler builds.
            handlers.Add(handler.type, handler);
        }
        return handlers[type];
    }

    private static IRogueLikeQuestHandler CreateHandler(ELocationQuestType type)
    {
        switch (type)
        {
            case ELocationQuestType.DIALOGUE:
                return new DialogueQuestHandler();
            case ELocationQuestType.QUEST_ITEMS:
                return new QuestItemsQuestHandler();
            case ELocationQuestType.BATTLE_KILLS_BY_MONSTER_ID:
                return new BattleKillsByMonsterIdQuestHandler();
            case ELocationQuestType.BATTLE_KILLS_BY_RACE_ID:
                return new BattleKillsByRaceIdQuestHandler();
            case ELocationQuestType.ROGUELIKE_WAITING_TURNS:
                return new RogueLikeWaitingTurnsQuestHandler();
        }

        logger.Error("CreateHandler: can't create " + TypeOf<IRogueLikeQuestHandler>.Name + " for type " + type);
        return null;
    }

    public static void NotifyHandler(ELocationQuestType checkType, AbstractQuestInfo questInfo, QuestStateInfo stateInfo)
    {
        // A null state, or a state of any type other than checkType, is ignored without logging.
        if (stateInfo == null || stateInfo.stateType != checkType)
        {
            return;
        }

        var handler = QuestHandlers.GetHandler(stateInfo.stateType);
        if (handler == null)
        {
            logger.Error("CheckHandler: unknown " + TypeOf<QuestStateInfo>.Name + " type " + stateInfo.stateType);
            return;
        }

        // Without a current location nothing is notified; the location's id is passed on so that
        // roguelike quests can be found in it.
        var locationInfo = GamerController.gamer.GetCurrentLocation();
        if (locationInfo == null)
        {
            return;
        }
        handler.Notify(locationInfo.id, new QuestId(questInfo.questType, questInfo.questId), stateInfo.stateIdx);
    }
}
