/*
 * Once the church has initialized, builds the list of NPC quests that can be offered. It goes
 * through each church NPC's level-1 entity and each of its church quest ids, and skips quests
 * whose entity is missing, that are already completed or already taken, or that have a referenced
 * quest still incomplete. It then hooks every quest the gamer holds, and every quest taken later,
 * and forwards their accept, change and complete events through its own actions. The waiting list
 * is static and is emptied in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChurchQuestController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<ChurchQuestController>();

	/// <summary>
	/// Being static, the list outlives this component, so OnDestroy clears it to stop the next
	/// church scene from inheriting entries.
	/// </summary>
	private static readonly List<QuestWaitingInfo> questWaitingList = new List<QuestWaitingInfo>();

	public Action<QuestWaitingInfo> onQuestWaitingAdded;
	public Action<QuestWaitingInfo> onQuestWaitingRemoved;

	public Action<int> onQuestAccepted;
    public Action<int> onQuestChanged;
    public Action<int> onQuestCompleted;
	
	private void Awake()
	{
		// The waiting list is built in the church initialization callback, not directly in Awake.
		ChurchController.RunAfterInitialize(OnChurchInitialized);
	}

	private void OnDestroy()
	{
		questWaitingList.Clear();
		
		onQuestWaitingAdded = null;
		onQuestWaitingRemoved = null;

		onQuestAccepted = null;
		onQuestChanged = null;
        onQuestCompleted = null;
		
		// Unhooks the quests the gamer holds now, matching the subscriptions made in OnQuestTaken.
		var gamerQuestsInfo = GamerController.gamer.questsInfo;
		for (int i = 0; i < gamerQuestsInfo.npcQuests.Count; i++)
		{
			var npcQuestInfo = gamerQuestsInfo.npcQuests[i];
			npcQuestInfo.onAccepted -= OnQuestAccepted;
			npcQuestInfo.onChanged -= OnQuestChanged;
			npcQuestInfo.onCompleted -= OnQuestCompleted;
		}
	}

	private void OnChurchInitialized()
	{
		// Counts quests that are skipped for a missing entity, completion, existing progress or
		// unmet prerequisites. An NPC with no entity skips its quests without being counted.
		int skipCount = 0;
		var npcIds = GamerController.gamer.actsInfo.churchNPCs;
		for (var i = 0; i < npcIds.Count; i++)
		{
			var npcId = npcIds[i];
			
			var npcEntity = GameDictionaries.GetNPCEntityByBaseIdAndLevel(npcId, 1);
			if (npcEntity == null)
			{
				logger.Error("OnChurchInitialized: " + TypeOf<NPCEntity>.Name + " is null for id=" + npcId);
				continue;
			}

			for (int j = 0; j < npcEntity.ChurchQuestIds.Length; j++)
			{
				var questId = npcEntity.ChurchQuestIds[j];
				
				var npcQuestEntity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(questId);
				if (npcQuestEntity == null)
				{
					skipCount++;
					logger.Error("OnChurchInitialized: " + TypeOf<NPCQuestEntity>.Name + " is null for id=" + questId);
					continue;
				}

				if (GamerController.gamer.questsInfo.IsQuestCompleted(EQuestType.NPC, npcQuestEntity.Id))
				{
					skipCount++;
					continue;
				}

				if (GamerController.gamer.questsInfo.IsQuestExist(EQuestType.NPC, npcQuestEntity.Id))
				{
					skipCount++;
					continue;
				}

				// True means some prerequisite is still incomplete. For ReferencedQuestIds [5,7]
				// with only 5 completed, the quest is skipped. An empty array lets it through, and
				// a referenced id with no entity is logged and ignored.
				bool canContinue = false;
				for (int k = 0; k < npcQuestEntity.ReferencedQuestIds.Length; k++)
				{
					var referencedQuestId = npcQuestEntity.ReferencedQuestIds[k];
					var referencedNpcQuestEntity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(referencedQuestId);
					if (referencedNpcQuestEntity == null)
					{
						logger.Error("OnChurchInitialized: " + TypeOf<NPCQuestEntity>.Name + " is null for id=" + referencedQuestId);
						continue;
					}
					
					bool isReferencedCompleted = GamerController.gamer.questsInfo.IsQuestCompleted(EQuestType.NPC, referencedNpcQuestEntity.Id);
					if (!isReferencedCompleted)
					{
						canContinue = true;
						break;
					}
				}

				if (canContinue)
				{
					skipCount++;
					continue;
				}

				// Listeners attached before initialization get one added event per offered quest.
				var questWaitingInfo = new QuestWaitingInfo(npcEntity.BaseId, npcQuestEntity);
				questWaitingList.Add(questWaitingInfo);
					
				if (onQuestWaitingAdded != null)
				{
					onQuestWaitingAdded(questWaitingInfo);
				}
			}
		}

		// Quests held already are hooked first and the taken event is subscribed afterwards, so
		// both existing and new quests get relayed.
		var gamerQuestsInfo = GamerController.gamer.questsInfo; 
		if (gamerQuestsInfo.npcQuests != null)
		{
			for (int i = 0; i < gamerQuestsInfo.npcQuests.Count; i++)
			{
				var npcQuestInfo = gamerQuestsInfo.npcQuests[i];
				OnQuestTaken(npcQuestInfo);
			}
		}
		gamerQuestsInfo.onQuestTaken += OnQuestTaken;
		
		logger.Info("OnChurchInitialized: skipped quests=" + skipCount);
	}

	private void OnQuestTaken(AbstractQuestInfo questInfo)
	{
		questInfo.onAccepted += OnQuestAccepted;
		questInfo.onChanged += OnQuestChanged;
		questInfo.onCompleted += OnQuestCompleted;

		logger.Debug("OnQuestTaken: watching to questInfo with id=" + questInfo.questId);
	}

	private void OnQuestAccepted(int questId)
	{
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

	public List<QuestWaitingInfo> GetWaitingQuests()
	{
		// Hands back the live shared list, not a copy.
		return questWaitingList;
	}

	public void RemoveWaitingQuest(int npcBaseId, int questId)
	{
		// The loop runs backwards so RemoveAt does not shift entries not yet visited. Every
		// matching duplicate is removed, and each one fires the removed event.
		for (int i = questWaitingList.Count - 1; i >= 0; i--)
		{
			var waitingQuest = questWaitingList[i];
			if (waitingQuest.npcBaseId != npcBaseId || waitingQuest.questEntity.Id != questId)
			{
				continue;
			}
			
			questWaitingList.RemoveAt(i);
			
			if (onQuestWaitingRemoved != null)
			{
				onQuestWaitingRemoved(waitingQuest);
			}
		}
	}
}
