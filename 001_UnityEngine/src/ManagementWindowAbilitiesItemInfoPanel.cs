/*
 * Builds a character's ability list and shows one detail view beside it. Show clears the old items
 * and rebuilds the list as each group button followed by its ability buttons, all parented to one
 * layout. Pressing an item selects it, hides both detail views and opens the one that matches the
 * item's kind. Refresh rebuilds for the stored character, and Hide clears everything and forgets
 * that character.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> A hero's ability groups and abilities; a click shows the group (research) or the ability (select) beside them. </summary>
public class ManagementWindowAbilitiesItemInfoPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform itemsLayout;
	[SerializeField]
	private ManagementWindowAbilitiesAbilityGroupItem abilityGroupItemTemplate;
	[SerializeField]
	private ManagementWindowAbilitiesAbilityItem abilityItemTemplate;
	[SerializeField]
	private ManagementWindowAbilitiesItemInfoPanelAbilityGroupInfo abilityGroupInfo;
	[SerializeField]
	private ManagementWindowAbilitiesItemInfoPanelAbilityInfo abilityInfo;

	private readonly List<AbstractUIItem> items = new List<AbstractUIItem>();
	private CharacterInfo characterInfo;

	private void Awake()
	{
		// The templates live in the scene only to be cloned, so they are hidden and each clone is
		// activated on its own.
		if (abilityGroupItemTemplate != null)
		{
			abilityGroupItemTemplate.gameObject.SetActive(false);
		}
		if (abilityItemTemplate != null)
		{
			abilityItemTemplate.gameObject.SetActive(false);
		}
	}

	public void Show(CharacterInfo characterInfo)
	{
		this.characterInfo = characterInfo;
		gameObject.SetActive(true);
		// Old items are cleared before each rebuild, so calling Show again never duplicates the
		// list.
		UIUtils.Clear(items);
		HideInfos();

		CharacterEntity entity = characterInfo != null ? GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterInfo.baseId, characterInfo.level) : null;
		// Without an entity, groups or templates the panel stays open but empty, with both detail
		// views hidden.
		if (entity == null || entity.AbilityGroupElements == null || abilityGroupItemTemplate == null || abilityItemTemplate == null)
		{
			return;
		}
		for (int i = 0; i < entity.AbilityGroupElements.Length; i++)
		{
			AbilityGroupElement groupElement = entity.AbilityGroupElements[i];
			ManagementWindowAbilitiesAbilityGroupItem groupItem = Instantiate(abilityGroupItemTemplate);
			groupItem.gameObject.SetActive(true);
			groupItem.SetupScript(itemsLayout);
			groupItem.SetupGroup(characterInfo, i, groupElement, OnPressAbilityGroupItem);
			items.Add(groupItem);

			// A group with no ability array still gets its button but no ability buttons.
			AbilityElement[] abilities = groupElement.AbilityElements ?? new AbilityElement[0];
			for (int j = 0; j < abilities.Length; j++)
			{
				ManagementWindowAbilitiesAbilityItem abilityItem = Instantiate(abilityItemTemplate);
				abilityItem.gameObject.SetActive(true);
				abilityItem.SetupScript(itemsLayout);
				abilityItem.SetupAbility(characterInfo, i, j, abilities[j], OnPressAbilityItem);
				items.Add(abilityItem);
			}
		}
	}

	public void Hide()
	{
		UIUtils.Clear(items);
		HideInfos();
		// Clearing the character makes a later Refresh do nothing until Show is called again.
		characterInfo = null;
		gameObject.SetActive(false);
	}

	/// <summary> Shows the hero again after a research or a selection (wired beside those buttons). </summary>
	public void Refresh()
	{
		if (characterInfo != null)
		{
			Show(characterInfo);
		}
	}

	private void HideInfos()
	{
		if (abilityGroupInfo != null)
		{
			abilityGroupInfo.Hide();
		}
		if (abilityInfo != null)
		{
			abilityInfo.Hide();
		}
	}

	private void OnPressAbilityGroupItem(ManagementWindowAbilitiesAbilityGroupItem item)
	{
		item.Select();
		// Both detail views are hidden first, so only the one for the pressed kind is left open.
		HideInfos();
		if (abilityGroupInfo != null)
		{
			abilityGroupInfo.Show(item);
		}
	}

	private void OnPressAbilityItem(ManagementWindowAbilitiesAbilityItem item)
	{
		item.Select();
		HideInfos();
		if (abilityInfo != null)
		{
			abilityInfo.Show(item);
		}
	}
}
