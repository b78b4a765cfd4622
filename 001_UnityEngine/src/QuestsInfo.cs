/*
 * Holds the gamer's taken NPC quests plus two sets of completed quest ids, one for NPC quests and
 * one for rogue-like quests. Load and Save handle the three in the same order, and Fix repairs
 * null parts. AddQuest accepts only a new NPC quest that is neither taken nor completed.
 * Completing an NPC quest moves it from the taken list to the completed set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The gamer's quests: the NPC quests taken and the ids of the quests completed for good. </summary>
public class QuestsInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public List<NPCQuestInfo> npcQuests { get; private set; }
	public HashSet<int> completedNpcQuests { get; private set; }
	public HashSet<int> completedRogueLikeQuests { get; private set; }

	/// <summary>
	/// Called with the quest after AddQuest stores it; skipped when null.
	/// </summary>
	public Action<AbstractQuestInfo> onQuestTaken;

	public QuestsInfo()
	{
		npcQuests = new List<NPCQuestInfo>();
		completedNpcQuests = new HashSet<int>();
		completedRogueLikeQuests = new HashSet<int>();
	}

	/// <summary>
	/// True when Load left a collection null or the list holds a null entry; Fix repairs exactly
	/// these cases.
	/// </summary>
	public bool isBroken { get { return npcQuests == null || npcQuests.Contains(null) || completedNpcQuests == null || completedRogueLikeQuests == null; } }

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		// Fields are read in the order Save writes them, so changing one side needs the same
		// change on the other.
		npcQuests = reader.ReadList<NPCQuestInfo>(null);
		completedNpcQuests = reader.ReadHashSet<int>();
		completedRogueLikeQuests = reader.ReadHashSet<int>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(npcQuests, null);
		writer.Write(completedNpcQuests);
		writer.Write(completedRogueLikeQuests);
	}

	public void Default()
	{
		npcQuests = new List<NPCQuestInfo>();
		completedNpcQuests = new HashSet<int>();
		completedRogueLikeQuests = new HashSet<int>();
	}

	public void Fix()
	{
		npcQuests = npcQuests ?? new List<NPCQuestInfo>();
		npcQuests.RemoveAll(x => x == null);
		completedNpcQuests = completedNpcQuests ?? new HashSet<int>();
		completedRogueLikeQuests = completedRogueLikeQuests ?? new HashSet<int>();
	}

	private HashSet<int> GetCompleted(EQuestType questType)
	{
		// Any type other than NPC uses the rogue-like set.
		return questType == EQuestType.NPC ? completedNpcQuests : completedRogueLikeQuests;
	}

	public bool IsQuestCompleted(EQuestType questType, int questId)
	{
		return GetCompleted(questType).Contains(questId);
	}

	public bool IsQuestExist(EQuestType questType, int questId)
	{
		// Only NPC quests are kept here, so any other type reports false.
		return questType == EQuestType.NPC && GetQuestById(questId) != null;
	}

	// A completed NPC quest leaves the list of taken quests.
	public void AddCompletedQuest(EQuestType questType, int questId)
	{
		GetCompleted(questType).Add(questId);
		if (questType == EQuestType.NPC)
		{
			npcQuests.RemoveAll(x => x.questId == questId);
		}
	}

	public NPCQuestInfo GetQuestById(int questId)
	{
		return npcQuests.Find(x => x.questId == questId);
	}

	public void GetQuestByNPCId(int npcBaseId, List<NPCQuestInfo> result)
	{
		result.AddRange(npcQuests.FindAll(x => x.npcBaseId == npcBaseId));
	}

	public bool AddQuest(EQuestType questType, AbstractQuestInfo questInfo)
	{
		NPCQuestInfo npcQuestInfo = questInfo as NPCQuestInfo;
		// Rejects a non-NPC type, an info of another class, a quest already taken or one already
		// completed. For example, adding id 5 after AddCompletedQuest(NPC, 5) returns false.
		if (questType != EQuestType.NPC || npcQuestInfo == null || IsQuestExist(questType, questInfo.questId) || IsQuestCompleted(questType, questInfo.questId))
		{
			return false;
		}
		npcQuests.Add(npcQuestInfo);
		if (onQuestTaken != null)
		{
			onQuestTaken(questInfo);
		}
		return true;
	}
}
