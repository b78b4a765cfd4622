/*
 * An NPC standing in the church that tracks quests offered to it, reports quest state to listeners
 * and opens a dialogue when clicked. Setup stores the NPC entity, replays the quest controller's
 * current waiting quests, then subscribes to its events, and OnDestroy unsubscribes. Entity must
 * be set before any handler runs. GetQuestsInfo merges the waiting quests with the gamer's saved
 * quests for this NPC, and its summary status drives Click. A click builds quest answers, plus a
 * craft answer for blacksmiths; with no answers the NPC shows church banter instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPCInChurch : AbstractBaseCharacterIn
{
	public NPCEntity entity { get; private set; }

	/// <summary>
	/// When not assigned in the inspector, Awake looks for a SpriteOutliner in the hierarchy and
	/// takes its SpriteRenderer.
	/// </summary>
	[SerializeField]
	private SpriteRenderer spriteOutliner;

	/// <summary>
	/// Raised with whether any waiting quest remains, after the waiting list changes or a quest
	/// event arrives.
	/// </summary>
	public System.Action<bool> onQuestWaiting;
	/// <summary>
	/// Raised with a freshly built GetQuestsInfo result, at the same moments as onQuestWaiting.
	/// </summary>
	public System.Action<NPCInChurchQuestsInfo> onQuestChanged;

	/// <summary>
	/// Quest entities waiting for this NPC; the add and remove handlers keep it free of duplicates.
	/// </summary>
	private List<NPCQuestEntity> questsWaitingList = new List<NPCQuestEntity>();

	protected override void Awake()
	{
		base.Awake();

		if (spriteOutliner == null)
		{
			SpriteOutliner _temp = this.gameObject.GetComponentInHierarchy<SpriteOutliner>();
			if (_temp != null)
			{
				spriteOutliner = _temp.GetComponent<SpriteRenderer>();
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (questsWaitingList != null)
		{
			questsWaitingList.Clear();
			questsWaitingList = null;
		}

		this.onQuestWaiting = null;

		// Undoes the five subscriptions made in Setup; the null check skips this when no quest
		// controller exists.
		if (ChurchController.Quest != null)
		{
			ChurchController.Quest.onQuestWaitingAdded -= OnQuestWaitingAdded;
			ChurchController.Quest.onQuestWaitingRemoved -= OnQuestWaitingRemoved;

			ChurchController.Quest.onQuestAccepted -= OnQuestChanged;
			ChurchController.Quest.onQuestChanged -= OnQuestChanged;
			ChurchController.Quest.onQuestCompleted -= OnQuestChanged;
		}
	}

	public void Setup(NPCEntity entity)
	{
		this.entity = entity;

		// Quests already waiting are replayed through the same handler before subscribing, so none
		// added before Setup are missed. Entries for other NPCs are ignored by the handler.
		List<QuestWaitingInfo> list = ChurchController.Quest.GetWaitingQuests();
		for (int i = 0; i < list.Count; i++)
		{
			this.OnQuestWaitingAdded(list[i]);
		}

		ChurchController.Quest.onQuestWaitingAdded += OnQuestWaitingAdded;
		ChurchController.Quest.onQuestWaitingRemoved += OnQuestWaitingRemoved;

		// Accepted, changed and completed quests all just re-raise both callbacks with the current
		// state; the quest id is unused.
		ChurchController.Quest.onQuestAccepted += OnQuestChanged;
		ChurchController.Quest.onQuestChanged += OnQuestChanged;
		ChurchController.Quest.onQuestCompleted += OnQuestChanged;
	}

	public override void Select(ECharacterSelection selection)
	{
		base.Select(selection);
	
		Color color;
		Color colorOutline;
		// The fill color keeps the sprite's current alpha, so selection never changes
		// transparency, and the outline color goes to the outline material.
		GlobalAssetsController.GetCharacterSelectionColors(selection, out color, out colorOutline);
		if (this.spriteRenderer != null)
		{
			color.a = this.spriteRenderer.color.a;
			this.spriteRenderer.color = color;
		}
		
		if (this.spriteOutliner != null)
		{
			// Setting the color on sharedMaterial affects every renderer that uses the same
			// material.
			spriteOutliner.sharedMaterial.SetColor("_OutlineColor", colorOutline);
		}
	}

	public override void ShowBanter(EGlobalStateType state)
	{
		base.ShowBanter(state);
		// Only the church state has banter; any other state is logged as an error.
		switch (state)
		{
			case EGlobalStateType.CHURCH:
			{
				ChurchController.Banter.ShowBanter(entity.ChurchPhrases, new CharacterInBanterPosition(this));
				break;
			}
			default:
			{
				logger.Error("ShowBanter: unsupported state for " + TypeOf<NPCInChurch>.Name);
				break;
			}
		}
	}

	private void OnQuestWaitingAdded(QuestWaitingInfo questWaitingInfo)
	{
		// Events for other NPCs are ignored by comparing BaseId.
		if (entity.BaseId != questWaitingInfo.npcBaseId) { return; }

		NPCQuestEntity questEntity = questWaitingInfo.questEntity;
		if (questEntity == null)
		{
			logger.Error("OnQuestWaiting: " + TypeOf<NPCQuestEntity>.Name + " is null from " + TypeOf<QuestWaitingInfo>.Name);
			return;
		}

		// A quest already in the list raises no callbacks, and after an add the onQuestWaiting
		// argument is always true.
		if (!questsWaitingList.Contains(questEntity))
		{
			questsWaitingList.Add(questEntity);
			if (onQuestWaiting != null) { this.onQuestWaiting.Invoke(questsWaitingList.Count > 0); }
			if (onQuestChanged != null) { this.onQuestChanged.Invoke(GetQuestsInfo()); }
		}
	}

	private void OnQuestWaitingRemoved(QuestWaitingInfo questWaitingInfo)
	{
		if (entity.BaseId != questWaitingInfo.npcBaseId) { return; }

		NPCQuestEntity questEntity = questWaitingInfo.questEntity;
		if (questEntity == null)
		{
			logger.Error("OnQuestWaitingRemoved: " + TypeOf<NPCQuestEntity>.Name + " is null from " + TypeOf<QuestWaitingInfo>.Name);
			return;
		}
		
		// Removing a quest that is not in the list does nothing and raises no callbacks.
		if (questsWaitingList.Contains(questEntity))
		{
			questsWaitingList.Remove(questEntity);
			if (onQuestWaiting != null) { this.onQuestWaiting.Invoke(questsWaitingList.Count > 0); }
			if (onQuestChanged != null) { this.onQuestChanged.Invoke(GetQuestsInfo()); }
		}
	}

	private void OnQuestChanged(int questId)
	{
		if (onQuestWaiting != null) { this.onQuestWaiting.Invoke(questsWaitingList.Count > 0); }
		if (onQuestChanged != null) { this.onQuestChanged.Invoke(GetQuestsInfo()); }
	}

	/// <summary>
	/// Builds the combined list. Each waiting quest is paired with whatever the gamer's
	/// GetQuestById returns for it, then every saved quest the gamer holds for this NPC is paired
	/// with its dictionary entity. Saved quest ids with no entity are logged and skipped.
	/// </summary>
	public NPCInChurchQuestsInfo GetQuestsInfo()
	{
		List<NPCInChurchQuestInfo> questsList = new List<NPCInChurchQuestInfo>();
		for (int i = 0; i < questsWaitingList.Count; ++i)
		{
			NPCQuestEntity questEntity = questsWaitingList[i];
			NPCQuestInfo questInfo = GamerController.gamer.questsInfo.GetQuestById(questEntity.Id);
			questsList.Add(new NPCInChurchQuestInfo(questEntity, questInfo));
		}

		List<NPCQuestInfo> gamerQuestsList = new List<NPCQuestInfo>();
		GamerController.gamer.questsInfo.GetQuestByNPCId(this.entity.BaseId, gamerQuestsList);
		for (int i = 0; i < gamerQuestsList.Count; ++i)
		{
			NPCQuestInfo gamerQuestInfo = gamerQuestsList[i];
			NPCQuestEntity questEntity = GameDictionaries.GetEntityById<int, NPCQuestEntity>(gamerQuestInfo.questId);
			if (questEntity == null)
			{
				logger.Error("GetQuestsInfo: " + TypeOf<NPCQuestEntity>.Name + " is null for id=" + gamerQuestInfo.questId);
				continue;
			}

			questsList.Add(new NPCInChurchQuestInfo(questEntity, gamerQuestInfo));
		}

		NPCInChurchQuestsInfo questsInfo = new NPCInChurchQuestsInfo(questsList);
		return questsInfo;
	}

	public void Click()
	{
		Dialogue dialogue = null;
		NPCInChurchQuestsInfo questsInfo = this.GetQuestsInfo();
		// Only SPAWNED, IN_PROGRESS or COMPLETED summaries offer quest answers; any other status
		// goes straight to the NPC-type check.
		switch (questsInfo.summaryStatus)
		{
			case EQuestInfoStatus.SPAWNED:
			case EQuestInfoStatus.IN_PROGRESS:
			case EQuestInfoStatus.COMPLETED:
			{
				List<NPCInChurchQuestInfo> questProcessList = new List<NPCInChurchQuestInfo>();
				for (int i = 0; i < questsInfo.list.Count; ++i)
				{
					NPCInChurchQuestInfo inChurchQuestInfo = questsInfo.list[i];

					NPCQuestEntity questEntity = inChurchQuestInfo.questEntity;
					if (questEntity == null)
					{
						logger.Error("OnCursorClick: questEntity is null");
						continue;
					}

					// A quest without saved info is registered with the gamer as an NPC quest with
					// its states. If AddQuest refuses it, the quest is skipped and stays in the
					// waiting list.
					if (inChurchQuestInfo.questInfo == null)
					{
						NPCQuestInfo questInfo = new NPCQuestInfo(questEntity.Id, this.entity.BaseId);
						questInfo.AddStates(questEntity.Elements);

						bool isAdded = GamerController.gamer.questsInfo.AddQuest(EQuestType.NPC, questInfo);
						if (!isAdded)
						{
							continue;
						}

						inChurchQuestInfo.questInfo = questInfo;
					}

					// Each kept quest is removed from the controller's waiting quests and queued
					// for an answer.
					ChurchController.Quest.RemoveWaitingQuest(this.entity.BaseId, questEntity.Id);
					questProcessList.Add(inChurchQuestInfo);
				}

				for (int i = 0; i < questProcessList.Count; ++i)
				{
					// The for-loop index is shared across iterations, so idx copies it; each
					// answer's callback then logs its own position.
					int idx = i;

					NPCInChurchQuestInfo questInfo = questProcessList[i];
					if (questInfo.questStatus == EQuestInfoStatus.REWARD_CLAIM)
					{
						continue;
					}

					// Quests at REWARD_CLAIM were skipped above, so accept is true for SPAWNED or
					// IN_PROGRESS and false for COMPLETED.
					bool accept = questInfo.questStatus == EQuestInfoStatus.SPAWNED || questInfo.questStatus == EQuestInfoStatus.IN_PROGRESS;

					// The dialogue is created only once the first answer is needed, so a click
					// with nothing to offer can fall back to banter.
					if (dialogue == null) dialogue = CreateDialogue();
					dialogue.lastPhrase.AddFirstAnswer(new PhraseAnswer(questInfo.questEntity.DialogueNameLocaleKey, accept, null, () =>
					{
						// When processing finishes with completion, the quest moves to COMPLETED
						// and, only if that change returns a nonempty mask, on to REWARD_CLAIM.
						// The QUESTS mask is always saved, widened by whatever masks the status
						// changes returned.
						QuestProcessor.ProcessQuest(questInfo.questInfo, questInfo.questEntity, delegate(bool completed)
						{
							ELoadInfoMask mask = ELoadInfoMask.QUESTS;
							if (completed)
							{
								ELoadInfoMask _temp = questInfo.questInfo.ChangeStatus(EQuestInfoStatus.COMPLETED);
								if (_temp != ELoadInfoMask.NONE)
								{
									_temp |= questInfo.questInfo.ChangeStatus(EQuestInfoStatus.REWARD_CLAIM);
									mask |= _temp;
								}
							}
							
							GamerController.gamer.Save(mask);
						}, 0);

						logger.Info("OnCursorClick: selected idx=" + idx + " as answer for quest selection");
					}));
				}
				break;
			}
		}

		switch (entity.NPCType)
		{
			case ENPCType.BLACKSMITH:
			{
				// A craft answer appears only when at least one recipe id resolves to a craft
				// entity; ids without an entity are skipped silently.
				if (entity.BlacksmithRecipeIds.Length > 0)
				{
					List<CraftEntity> craftEntities = new List<CraftEntity>();
					for (int i = 0; i < entity.BlacksmithRecipeIds.Length; ++i)
					{
						int id = entity.BlacksmithRecipeIds[i];
						CraftEntity craftEntity = GameDictionaries.GetEntityById<int, CraftEntity>(id);
						if (craftEntity == null)
						{
							continue;
						}

						craftEntities.Add(craftEntity);
					}

					if (craftEntities.Count > 0)
					{
						if (dialogue == null) dialogue = CreateDialogue();
						dialogue.lastPhrase.AddFirstAnswer(new PhraseAnswer("Glossary/Action/CraftStarting", true, null, () =>
						{
							// Opens the management window with the recipes resolved for this click
							// passed to its craft state.
							ManagementWindowStates states = ManagementWindowStates.Create(
								new EmptyManagementWindowState(EManagementWindowState.PARTY, false, false),
								new EmptyManagementWindowState(EManagementWindowState.INVENTORY, false, false),
								new EmptyManagementWindowState(EManagementWindowState.ABILITIES, false, false),
								new EmptyManagementWindowState(EManagementWindowState.QUESTS, false, false),
								new CraftManagementWindowState(true, true, craftEntities, false),
								new EmptyManagementWindowState(EManagementWindowState.BESTIARY, false, false)
							);

							ManagementWindow.ShowWindow(states);
							logger.Info("OnCursorClick: selected craft button as answer for quest selection");
						}));
					}
				}
				break;
			}
		}

		// Without any answer, the click shows church banter and plays the default button sound
		// instead of opening a dialogue.
		if (dialogue != null)
		{
			DialogueWindow.ShowWindow(dialogue);
		}
		else
		{
			this.ShowBanter(EGlobalStateType.CHURCH);
			GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
		}
	}

	private Dialogue CreateDialogue()
	{
		// A single dialogue element with the NPC's default church line and one leave option; the
		// NPC speaker falls back to the player speaker when entity is null.
		DialogueElement mainElement = new DialogueElement(false, null, false, this.entity.ChurchDialogueDefaultLocaleKey, new[] { "Glossary/Action/Leave" });
		SpeakerElement playerElement = new SpeakerElement(EDialogueSpeakerType.PLAYER);
		SpeakerElement npcElement = this.entity != null ? new SpeakerElement(EDialogueSpeakerType.NPC, this.entity.BaseId) : playerElement;
		return Dialogue.CreateDialogue(new []{ mainElement }, playerElement, npcElement);
	}
}

/// <summary>
/// Pairs a quest entity with the gamer's saved info, which is null until the quest has been added.
/// </summary>
public struct NPCInChurchQuestInfo
{
	public NPCQuestEntity questEntity;
	public NPCQuestInfo questInfo;

	public NPCInChurchQuestInfo(NPCQuestEntity questEntity, NPCQuestInfo questInfo)
	{
		this.questEntity = questEntity;
		this.questInfo = questInfo;
	}

	public EQuestInfoStatus questStatus
	{
		get
		{
			// No entity gives NONE, an entity without saved info counts as SPAWNED, and otherwise
			// the saved status is returned.
			return this.questEntity != null ? this.questInfo != null ? this.questInfo.status : EQuestInfoStatus.SPAWNED : EQuestInfoStatus.NONE;
		}
	}
}

public struct NPCInChurchQuestsInfo
{
	public List<NPCInChurchQuestInfo> list;

	public NPCInChurchQuestsInfo(List<NPCInChurchQuestInfo> list)
	{
		this.list = list;
	}

	/// <summary>
	/// Picks one status for the whole list by priority: COMPLETED if any quest has it, else
	/// SPAWNED, else IN_PROGRESS, else NONE. A list with one IN_PROGRESS quest and one SPAWNED
	/// quest yields SPAWNED.
	/// </summary>
	public EQuestInfoStatus summaryStatus
	{
		get
		{
			bool hasStatus = CheckSummaryStatus(list, EQuestInfoStatus.COMPLETED);
			if (hasStatus)
			{
				return EQuestInfoStatus.COMPLETED;
			}

			hasStatus = CheckSummaryStatus(list, EQuestInfoStatus.SPAWNED);
			if (hasStatus)
			{
				return EQuestInfoStatus.SPAWNED;
			}

			hasStatus = CheckSummaryStatus(list, EQuestInfoStatus.IN_PROGRESS);
			if (hasStatus)
			{
				return EQuestInfoStatus.IN_PROGRESS;
			}

			return EQuestInfoStatus.NONE;
		}
	}

	/// <summary>
	/// Returns on the first quest with the given status; an empty list gives false.
	/// </summary>
	private bool CheckSummaryStatus(List<NPCInChurchQuestInfo> list, EQuestInfoStatus status)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].questStatus == status)
			{
				return true;
			}
		}

		return false;
	}
}
