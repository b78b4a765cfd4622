/*
 * Selectable list entry for one quest at a location. SetupQuest stores the quest data, sets the
 * name and icon, and wires the button. Selecting or deselecting the entry swaps the button's
 * sprite set, and OnDestroy clears the stored references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ManagementWindowQuestItem : AbstractSelectableUIItem
{
	public override object group {
		get { return typeof(ManagementWindowQuestItem); }
	}

	public int locationId {
		get;
		private set;
	}

	public BaseQuestEntity questEntity {
		get;
		private set;
	}

	public AbstractQuestInfo questInfo {
		get;
		private set;
	}

	protected override void Awake() {
		base.Awake();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		
		this.locationId = 0;
		this.questEntity = null;
		this.questInfo = null;
	}

	/// <summary>
	/// questInfo must not be null because its completion flag picks the icon; a null questEntity
	/// shows a placeholder locale key instead of the quest name.
	/// </summary>
	public void SetupQuest(int locationId, BaseQuestEntity questEntity, AbstractQuestInfo questInfo, Action<ManagementWindowQuestItem> onButtonClick) {
		this.locationId = locationId;
		this.questEntity = questEntity;
		this.questInfo = questInfo;

		if (questEntity != null) {
			if (this.nameLabel != null) {
				this.nameLabel.LocaleKey = questEntity.NameLocaleKey;
			}
		} else if (this.nameLabel != null) {
			this.nameLabel.LocaleKey = "Glossary/???";
		}
		
		if (this.icon != null) {
			this.icon.sprite = questInfo.isCompleted ? this.completedIcon : this.normalIcon;
		}
		
		if (this.button != null) {
			// Passes this item to the caller's handler first and then runs OnPlayButtonClick,
			// since listeners fire in the order they were added.
			this.button.onClick.AddListener(() => {
				onButtonClick(this);
			});

			this.button.onClick.AddListener(this.OnPlayButtonClick);
		}
	}

	protected override void OnSelected(bool value) {
		base.OnSelected(value);
		
		if (this.button != null) {
			// A selected item copies the selected sprite set onto the button; a deselected item
			// returns to the normal set.
			var spritesSet = value ? this.selectedSpritesSet : this.normalSpritesSet;
			this.button.CopySprites(spritesSet);
		}
	}

	[SerializeField]
	private Button button;
	
	[SerializeField]
	private LocalizedText nameLabel;

	[SerializeField]
	private Image icon;
	
	[SerializeField]
	private ButtonSpritesSet normalSpritesSet;

	[SerializeField]
	private ButtonSpritesSet selectedSpritesSet;

	[SerializeField]
	private Sprite normalIcon;

	[SerializeField]
	private Sprite completedIcon;

	[SerializeField]
	private Sprite failedIcon;
}
