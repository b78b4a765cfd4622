/*
 * A selectable button for one ability group of a character, built by the abilities info panel for
 * each group. SetupGroup stores the character, the zero-based group index and the group's element,
 * works out whether the group can still be researched, fills the label and lock, and wires the
 * click back to the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary> The button of a hero's ability group: its number, researched or to be researched. </summary>
public class ManagementWindowAbilitiesAbilityGroupItem : AbstractSelectableUIItem
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private LocalizedText nameLabel;
	[SerializeField]
	private GameObject lockedObject;

	public override object group { get { return typeof(ManagementWindowAbilitiesItemInfoPanel); } }

	public CharacterInfo characterInfo { get; private set; }
	public int abilityGroupIdx { get; private set; }
	public AbilityGroupElement abilityGroupElement { get; private set; }
	public bool canResearch { get; private set; }

	public void SetupGroup(CharacterInfo characterInfo, int abilityGroupIdx, AbilityGroupElement abilityGroupElement, Action<ManagementWindowAbilitiesAbilityGroupItem> onButtonClick)
	{
		this.characterInfo = characterInfo;
		this.abilityGroupIdx = abilityGroupIdx;
		this.abilityGroupElement = abilityGroupElement;
		bool researched = characterInfo.IsAbilityGroupResearched(abilityGroupIdx);
		// Research is offered only while the element allows it and the group is not yet
		// researched.
		canResearch = abilityGroupElement.AbilityGroupResearch && !researched;

		if (nameLabel != null)
		{
			nameLabel.LocaleKey = "UI/ManagementWindow/Abilities/AbilityGroup/Title";
			nameLabel.AdditionalText = " " + TextUtils.ToRoman(abilityGroupIdx + 1);
		}
		if (lockedObject != null)
		{
			lockedObject.SetActive(!researched);
		}
		if (button != null)
		{
			// AddListener appends rather than replaces. The panel sets up each freshly
			// instantiated item once, so a click runs the panel callback first and then
			// OnPlayButtonClick.
			button.onClick.AddListener(() => onButtonClick(this));
			button.onClick.AddListener(OnPlayButtonClick);
		}
	}
}
