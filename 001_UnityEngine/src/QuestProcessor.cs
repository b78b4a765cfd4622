using System;
using System.Collections.Generic;

/// <summary>
/// How quests are taken, progressed and rewarded: a spawned quest shows its briefing and is accepted, a quest in progress
/// checks its current state through the state's handler (a dialogue state completes by being read, the others when the
/// handler says so) and shows the completion phrase or the incomplete dialogue; the callback tells whether every state is done.
/// </summary>
public static class QuestProcessor
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(QuestProcessor));

	/// <summary> The quests in progress: the gamer's NPC quests and the quests of the location. </summary>
	public static void CollectQuests(QuestsInfo questsInfo, RogueLikeLocationInfo locationInfo, List<AbstractQuestInfo> result)
	{
		if (questsInfo != null)
		{
			result.AddRange(questsInfo.npcQuests.FindAll(x => x.status == EQuestInfoStatus.IN_PROGRESS));
		}
		if (locationInfo != null && locationInfo.quests != null)
		{
			result.AddRange(locationInfo.quests.FindAll(x => x.status == EQuestInfoStatus.IN_PROGRESS));
		}
	}

	public static void ProcessQuest(AbstractQuestInfo questInfo, BaseQuestEntity questEntity, Action<bool> callback, int seed)
	{
		if (questInfo == null || questEntity == null)
		{
			logger.Error("ProcessQuest: quest info or entity is null");
			Finish(callback, false);
			return;
		}

		switch (questInfo.status)
		{
			case EQuestInfoStatus.SPAWNED:
				ShowDialogue(questEntity.BriefingDialogue, questEntity, seed, () =>
				{
					ELoadInfoMask mask = questInfo.ChangeStatus(EQuestInfoStatus.IN_PROGRESS);
					if (mask != ELoadInfoMask.NONE)
					{
						GamerController.gamer.Save(mask | ELoadInfoMask.QUESTS);
					}
					Finish(callback, false);
				});
				break;
			case EQuestInfoStatus.IN_PROGRESS:
				ProcessState(questInfo, questEntity, callback, seed);
				break;
			default:
				Finish(callback, questInfo.status == EQuestInfoStatus.COMPLETED);
				break;
		}
	}

	private static void ProcessState(AbstractQuestInfo questInfo, BaseQuestEntity questEntity, Action<bool> callback, int seed)
	{
		QuestStateInfo stateInfo = questInfo.GetCurrentState();
		if (stateInfo == null)
		{
			Finish(callback, true);
			return;
		}

		IRogueLikeQuestHandler handler = QuestHandlers.GetHandler(stateInfo.stateType);
		if (handler == null || questEntity.Elements == null || stateInfo.stateIdx < 0 || stateInfo.stateIdx >= questEntity.Elements.Length)
		{
			logger.Error("ProcessState: can't process state " + stateInfo.stateIdx + " of quest " + questInfo.questId);
			Finish(callback, false);
			return;
		}

		QuestElement element = questEntity.Elements[stateInfo.stateIdx];
		int locationId = GamerController.gamer.actsInfo.currentLocationId;
		QuestId questId = new QuestId(questInfo.questType, questInfo.questId);

		Action onCompleted = () =>
		{
			if (questInfo.GetCurrentState() == null)
			{
				Finish(callback, true);
			}
			else if (element.closeAfterCompletion || !stateInfo.isCompleted)
			{
				Finish(callback, false);
			}
			else
			{
				ProcessState(questInfo, questEntity, callback, seed);
			}
		};

		if (stateInfo.stateType == ELocationQuestType.DIALOGUE)
		{
			ShowDialogue(element.roguelikeDialogue_phrases, questEntity, seed, () =>
			{
				handler.Complete(locationId, questId, stateInfo.stateIdx);
				onCompleted();
			});
			return;
		}

		QuestCompletionElement completion = GetCompletion(element);
		if (handler.IsComplete(locationId, questId, stateInfo.stateIdx))
		{
			handler.Complete(locationId, questId, stateInfo.stateIdx);
			string phrase = completion != null ? completion.completePhraseLocaleKey : null;
			DialogueElement[] elements = string.IsNullOrEmpty(phrase) ? null : new DialogueElement[] { new DialogueElement(false, null, true, phrase, new string[0]) };
			ShowDialogue(elements, questEntity, seed, onCompleted);
		}
		else
		{
			ShowDialogue(completion != null ? completion.incompleteDialogue : null, questEntity, seed, () => Finish(callback, false));
		}
	}

	private static QuestCompletionElement GetCompletion(QuestElement element)
	{
		switch (element.questType)
		{
			case ELocationQuestType.QUEST_ITEMS: return element.questItems_completion;
			case ELocationQuestType.BATTLE_KILLS_BY_MONSTER_ID: return element.battleKillsByMonsterId_completion;
			case ELocationQuestType.BATTLE_KILLS_BY_RACE_ID: return element.battleKillsByRaceId_completion;
			case ELocationQuestType.ROGUELIKE_WAITING_TURNS: return element.battleWaitingTurns_completion;
		}
		return null;
	}

	// Shows the phrases and runs onEnd when the last one gets its first answer (the others close it); with no phrases runs it at once.
	private static void ShowDialogue(DialogueElement[] elements, BaseQuestEntity questEntity, int seed, Action onEnd)
	{
		Dialogue dialogue = elements != null && elements.Length > 0 ? Dialogue.CreateDialogue(elements, questEntity.LeftSpeaker, questEntity.RightSpeaker, seed) : null;
		if (dialogue == null || !dialogue.valid)
		{
			onEnd();
			return;
		}
		dialogue.lastPhrase.answers[0].AddCallback(onEnd);
		DialogueWindow.ShowWindow(dialogue);
	}

	private static void Finish(Action<bool> callback, bool completed)
	{
		if (callback != null)
		{
			callback(completed);
		}
	}

	/// <summary> Puts the rewards into the inventory; the parts of the gamer to save. </summary>
	public static ELoadInfoMask ProcessRewards(ItemElement[] rewards)
	{
		if (rewards == null || rewards.Length == 0)
		{
			return ELoadInfoMask.NONE;
		}
		RewardsInfo rewardsInfo = new RewardsInfo();
		foreach (ItemElement reward in rewards)
		{
			if (reward != null && reward.Amount > 0)
			{
				rewardsInfo.AddReward(reward.ItemId, reward.Amount);
			}
		}
		return GamerController.gamer.inventoryInfo.AddItems(rewardsInfo.items) ? ELoadInfoMask.INVENTORY : ELoadInfoMask.NONE;
	}
}
