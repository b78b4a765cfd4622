/*
 * Connects roguelike quests to the map's turn loop and relays their events to outside listeners.
 * Awake defers setup to RogueLikeController: once it is initialized, map turns are subscribed, and
 * once it is ready, quests on the current location and NPC quests are hooked. Each finished turn
 * gathers the active quests through QuestProcessor and passes the tile type to each. Quest accept,
 * change and complete events are re-raised through the public actions, and OnDestroy removes the
 * same subscriptions. The class also picks a seeded random quest for a location and builds quest
 * info from dictionary entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeQuestController : MonoBehaviour
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeQuestController>();

    /// <summary>
    /// Static scratch list shared by every OnTurnDone call. It is cleared before and after use, so
    /// its contents are only meaningful during one call.
    /// </summary>
    private static readonly List<AbstractQuestInfo> TEMP_QUEST_INFO = new List<AbstractQuestInfo>();

    public Action<int> onQuestAccepted;
    public Action<int> onQuestChanged;
    public Action<int> onQuestCompleted;

    private void Awake()
    {
        // Setup has two phases: the turn subscription needs only initialization, while quest
        // hooking reads the gamer's location data in the ready callback.
        RogueLikeController.RunAfterInitialize(OnRogueLikeInitialized);
        RogueLikeController.RunWhenReady(OnRogueLikeReady);
    }

    private void OnRogueLikeInitialized()
    {
        RogueLikeController.onRogueLikeMapTurnDone += OnTurnDone;
    }

    private void OnRogueLikeReady()
    {
        RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(RogueLikeController.LocationId);
        if (locationInfo.quests != null)
        {
            for (int i = 0; i < locationInfo.quests.Count; i++)
            {
                OnQuestTaken(locationInfo.quests[i]);
            }
        }
        // The event is subscribed only after the quests already in the list are hooked, so quests
        // taken later are hooked through the event.
        locationInfo.onQuestTaken += OnQuestTaken;
        QuestsInfo questsInfo = GamerController.gamer.questsInfo;
        if (questsInfo.npcQuests != null)
        {
            for (int i = 0; i < questsInfo.npcQuests.Count; i++)
            {
                OnQuestTaken(questsInfo.npcQuests[i]);
            }
        }
    }

    private void OnDestroy()
    {
        RogueLikeController.onRogueLikeMapTurnDone -= OnTurnDone;
        RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(RogueLikeController.LocationId);
        locationInfo.onQuestTaken -= OnQuestTaken;
        // Removes the three handlers that OnQuestTaken added to each quest.
        for (int i = 0; i < locationInfo.quests.Count; i++)
        {
            RogueLikeQuestInfo questInfo = locationInfo.quests[i];
            questInfo.onAccepted -= OnQuestAccepted;
            questInfo.onChanged -= OnQuestChanged;
            questInfo.onCompleted -= OnQuestCompleted;
        }
        QuestsInfo questsInfo = GamerController.gamer.questsInfo;
        for (int i = 0; i < questsInfo.npcQuests.Count; i++)
        {
            NPCQuestInfo questInfo = questsInfo.npcQuests[i];
            questInfo.onAccepted -= OnQuestAccepted;
            questInfo.onChanged -= OnQuestChanged;
            questInfo.onCompleted -= OnQuestCompleted;
        }
    }

    public bool GetRandomQuestId(int locationId, int seed, out int questId, out int turnsBeforeActivation)
    {
        // These -1 locals mean no pick. The lambda writes to them because C# does not allow out
        // parameters inside a lambda.
        int syncQuestId = -1;
        int syncTurnsBeforeActivation = -1;
        Randomx.RunWithSeed(seed, () =>
        {
            // The candidates are the location's quest ids that resolve to a dictionary entity and
            // are not completed as ROGUELIKE quests. One candidate is then picked inside the
            // seeded run.
            List<LocationQuestEntity> list = new List<LocationQuestEntity>();
            List<int> questIds = GameDictionaries.GetLocationSettings(ELocationSettingsType.QUESTS, locationId);
            for (int i = 0; i < questIds.Count; i++)
            {
                LocationQuestEntity entity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(questIds[i]);
                if (entity == null)
                {
                    continue;
                }
                bool completed = GamerController.gamer.questsInfo.IsQuestCompleted(EQuestType.ROGUELIKE, entity.Id);
                if (completed)
                {
                    continue;
                }
                list.Add(entity);
            }
            if (list.Count > 0)
            {
                LocationQuestEntity entity = list.Random();
                syncQuestId = entity.Id;
                syncTurnsBeforeActivation = entity.TurnsBeforeActivation;
            }
        });
        questId = syncQuestId;
        turnsBeforeActivation = syncTurnsBeforeActivation;
        // If no candidates are found, both values stay -1 and the method returns false. A quest id
        // of 0 or below, or negative turns, also returns false.
        return (questId > 0) && (turnsBeforeActivation >= 0);
    }

    public RogueLikeQuestInfo CreateQuestInfoById(int questId, int x, int y)
    {
        // An unknown id gives null. Otherwise the entity's turns and elements seed a new quest
        // placed at (x, y).
        LocationQuestEntity entity = GameDictionaries.GetEntityById<int, LocationQuestEntity>(questId);
        if (entity == null)
        {
            return null;
        }
        RogueLikeQuestInfo questInfo = new RogueLikeQuestInfo(entity.Id, entity.TurnsBeforeActivation, x, y);
        questInfo.AddStates(entity.Elements);
        return questInfo;
    }

    public RogueLikeQuestInfo GetQuestByTile(Vector2i pos)
    {
        return GetQuestByTile(pos.x, pos.y);
    }

    public RogueLikeQuestInfo GetQuestByTile(int x, int y)
    {
        List<RogueLikeQuestInfo> quests = GamerController.gamer.GetLocationById(RogueLikeController.LocationId).quests;
        for (int i = 0; i < quests.Count; i++)
        {
            RogueLikeQuestInfo questInfo = quests[i];
            // Quests with status NONE never claim a tile. When several quests match the tile, the
            // first in list order is returned.
            if (questInfo.status == EQuestInfoStatus.NONE)
            {
                continue;
            }
            if (questInfo.pos.x != x)
            {
                continue;
            }
            if (questInfo.pos.y != y)
            {
                continue;
            }
            return questInfo;
        }
        return null;
    }

    private void OnTurnDone(ERogueLikeTileType tileType, int turnsDone)
    {
        TEMP_QUEST_INFO.Clear();
        QuestProcessor.CollectQuests(GamerController.gamer.questsInfo, GamerController.gamer.GetLocationById(RogueLikeController.LocationId), TEMP_QUEST_INFO);
        for (int j = 0; j < TEMP_QUEST_INFO.Count; j++)
        {
            AbstractQuestInfo questInfo = TEMP_QUEST_INFO[j];
            // Null entries from the collector are skipped.
            if (questInfo == null)
            {
                continue;
            }
            questInfo.OnTurnDone(tileType);
        }
        TEMP_QUEST_INFO.Clear();
    }

    private void OnQuestTaken(AbstractQuestInfo questInfo)
    {
        // The handlers are added on every call, so hooking one quest twice would raise each of its
        // events twice.
        questInfo.onAccepted += OnQuestAccepted;
        questInfo.onChanged += OnQuestChanged;
        questInfo.onCompleted += OnQuestCompleted;
        logger.Debug($"OnQuestTaken: watching to questInfo with id={questInfo.questId}");
    }

    private void OnQuestAccepted(int questId)
    {
        // With no listeners, the event is dropped.
        if (onQuestAccepted != null)
        {
            onQuestAccepted(questId);
        }
    }

    private void OnQuestChanged(int questId)
    {
        if (onQuestChanged != null)
        {
            onQuestChanged(questId);
        }
    }

    private void OnQuestCompleted(int questId)
    {
        if (onQuestCompleted != null)
        {
            onQuestCompleted(questId);
        }
    }
}
