/*
 * A selectable button for one ability inside a group, built by the abilities info panel right
 * after its group button. SetupAbility looks up the ability entity by id and works out two flags:
 * whether the ability is usable, and whether it is the group's selected ability. It then draws the
 * icon, dimmed when unusable, shows the current marker and wires the click back to the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary> The button of one ability of a group: its icon, whether it can be used and whether it is the selected one. </summary>
public class ManagementWindowAbilitiesAbilityItem : AbstractSelectableUIItem
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private GameObject currentObject;

	public override object group { get { return typeof(ManagementWindowAbilitiesItemInfoPanel); } }

	public CharacterInfo characterInfo { get; private set; }
	public int abilityGroupIdx { get; private set; }
	public int abilityIdx { get; private set; }
	public AbilityEntity abilityEntity { get; private set; }
	public bool isAbilityResearched { get; private set; }
	public bool isAbilityCurrent { get; private set; }

	public void SetupAbility(CharacterInfo characterInfo, int abilityGroupIdx, int abilityIdx, AbilityElement element, Action<ManagementWindowAbilitiesAbilityItem> onButtonClick)
	{
		this.characterInfo = characterInfo;
		this.abilityGroupIdx = abilityGroupIdx;
		this.abilityIdx = abilityIdx;
		abilityEntity = GameDictionaries.GetEntityById<int, AbilityEntity>(element.AbilityId);
		// An ability is usable only when its group is researched and the element allows it at the
		// character's current level.
		isAbilityResearched = characterInfo.IsAbilityGroupResearched(abilityGroupIdx) && element.IsAbilityAvailable(characterInfo.level);
		// The item is current when the index the character has selected in this group equals this
		// item's index.
		isAbilityCurrent = characterInfo.GetSelectedAbilityIdx(abilityGroupIdx) == abilityIdx;

		if (icon != null && abilityEntity != null)
		{
			icon.sprite = Resources.Load<Sprite>(abilityEntity.IconName);
			// A usable ability is drawn at full opacity and an unusable one at half.
			Utils.ChangeAlpha(icon, isAbilityResearched ? 1f : 0.5f);
		}
		if (currentObject != null)
		{
			currentObject.SetActive(isAbilityCurrent);
		}
		if (button != null)
		{
			button.onClick.AddListener(() => onButtonClick(this));
			button.onClick.AddListener(OnPlayButtonClick);
		}
	}
}
