/*
 * Detail panel for one quest. Show activates the panel, sets the short description, builds one
 * state entry per quest state from a hidden template, and toggles the completed label. Hide clears
 * those entries and deactivates the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagementWindowQuestPanel : MonoBehaviour
{
	private void Awake() {
		// Hides the template so that only its clones appear in the list.
		if (this.stateItemTemplate != null) {
			this.stateItemTemplate.gameObject.SetActive(false);
		}
	}

	public void Show(int locationId, BaseQuestEntity questEntity, AbstractQuestInfo questInfo) {
		Utils.SetVisibility(this.visibleGameObjects, true);
		
		this.gameObject.SetActive(true);
		
		if (this.shortDescriptionLabel != null) {
			this.shortDescriptionLabel.LocaleKey = (questEntity != null) ? questEntity.ShortDescriptionLocaleKey : string.Empty;
		}

		// Clears the entries from an earlier Show before refilling, so that repeated calls do not
		// stack lists.
		UIUtils.Clear(this.stateInfoItems);
		this.FillStateInfos(locationId, questEntity, questInfo);

		if (this.completedLabel != null) {
			this.completedLabel.gameObject.SetActive(questInfo.isCompleted);
		}
	}

	public void Hide() {
		UIUtils.Clear(this.stateInfoItems);
		Utils.SetVisibility(this.visibleGameObjects, false);
		
		this.gameObject.SetActive(false);
	}

	private void FillStateInfos(int locationId, BaseQuestEntity questEntity, AbstractQuestInfo questInfo) {
		// State numbers appear only when there are several states: three states get numbers, a
		// single state gets none.
		var showStateNumbers = questInfo.states.Count > 1;
		
		for (var i = 0; i < questInfo.states.Count; ++i) {
			if (this.stateItemTemplate != null) {
				// Each clone is activated, placed through SetupScript with the layout, and tracked
				// for the next clear; without a template nothing is added.
				var item = (ManagementWindowQuestStateItem) Instantiate(this.stateItemTemplate);				
				item.gameObject.SetActive(true);
				item.SetupScript(this.stateListLayout);
				
				item.SetupQuestState(locationId, questEntity, questInfo, questInfo.states[i], showStateNumbers);
			
				this.stateInfoItems.Add(item);
			}
		}
	}
	
	[SerializeField]
	private ManagementWindowQuestStateItem stateItemTemplate;
	
	[SerializeField]
	private RectTransform stateListLayout;
	
	[SerializeField]
	private LocalizedText shortDescriptionLabel;
	
	[SerializeField]
	private LocalizedText completedLabel;
	
	[SerializeField]
	private List<GameObject> visibleGameObjects;
	
	private readonly List<ManagementWindowQuestStateItem> stateInfoItems = new List<ManagementWindowQuestStateItem>();
}
