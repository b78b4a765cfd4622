/*
 * One row of the quest panel showing a single quest state. It picks the state's element from the
 * quest entity, asks the handler registered for the state type to fill in progress values, formats
 * the element's short description with them, and toggles the completed marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> One state of a quest in the quest panel: its number, its description with the handler's progress, done or not. </summary>
public class ManagementWindowQuestStateItem : AbstractUIItem
{
	[SerializeField]
	private Text descriptionLabel;
	[SerializeField]
	private GameObject completedObject;

	public void SetupQuestState(int locationId, BaseQuestEntity questEntity, AbstractQuestInfo questInfo, QuestStateInfo stateInfo, bool showStateNumbers)
	{
		// If the entity, its elements, or the state index is out of range, the element stays null
		// and the text is empty.
		QuestElement element = questEntity != null && questEntity.Elements != null && stateInfo.stateIdx < questEntity.Elements.Length ? questEntity.Elements[stateInfo.stateIdx] : null;
		List<object> progress = new List<object>();
		IRogueLikeQuestHandler handler = QuestHandlers.GetHandler(stateInfo.stateType);
		// Progress is asked for only when a handler exists and the quest id is non-negative;
		// otherwise the description is formatted with no arguments.
		if (handler != null && questInfo.questId >= 0)
		{
			handler.GetProgress(locationId, new QuestId(questInfo.questType, questInfo.questId), stateInfo.stateIdx, ref progress);
		}

		if (descriptionLabel != null)
		{
			string text = element != null ? LocaleResources.GetStringByName(element.questShortDescriptionLocaleKey, progress.ToArray()) : string.Empty;
			// With numbering on, state index 1 gets the prefix "2. ".
			descriptionLabel.text = (showStateNumbers ? (stateInfo.stateIdx + 1) + ". " : string.Empty) + text;
		}
		if (completedObject != null)
		{
			completedObject.SetActive(stateInfo.isCompleted);
		}
	}
}
