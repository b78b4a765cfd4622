/*
 * Binds one inventory slot of the battle HUD to an Item and to the Character using it. SetupItem
 * shows the item's icon and amount and greys the icon when the amount is zero. It also subscribes
 * to the item's selection events and to the character's action-scheme event, and OnDestroy removes
 * those handlers. A click asks the character to select the item while the player has control and
 * the character is idle.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

public class BattleHUDWindowCharacterInventoryItem : AbstractUIItem
{
	[UnityEngine.SerializeField]
	private BattleHUDWindowCharacterInventoryButton button;

	[UnityEngine.SerializeField]
	private Image icon;

	[UnityEngine.SerializeField]
	private Image selected;

	[UnityEngine.SerializeField]
	private Text countLabel;

	[UnityEngine.SerializeField]
	private UnityEngine.Sprite emptySprite;

	public Item item
	{
		get;
		private set;
	}

	public Character character
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

        // The item and the character are released separately because each one holds its own
        // handlers.
        if (this.item != null)
		{
			this.item.onSelected -= new Action(this.OnItemSelected);
			this.item.onDeselected -= new Action(this.OnItemDeselected);
			this.item = null;
		}

		if (this.character != null)
		{
			this.character.onActionSchemeAvailable -= new Action<bool>(this.OnCharacterActionSchemeAvailable);
			this.character = null;
		}
	}

	public void SetupItem(Item item, Character character)
	{
		UnityEngine.Color shownColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
		// The grey tint marks a slot whose amount is zero; the button is still made interactable.
		UnityEngine.Color depletedColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1f);
		UnityEngine.Color hiddenColor = new UnityEngine.Color(0f, 0f, 0f, 0f);
		this.item = item;
		this.character = character;
		if (this.item != null)
		{
			this.button.interactable = true;
			if (this.icon != null)
			{
				this.icon.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(item.entity.IconName);
				// The amount is unsigned, so greater than 0U simply means nonzero.
				this.icon.color = ((item.amount > 0U) ? shownColor : depletedColor);
			}
			if (this.countLabel != null)
			{
				this.countLabel.text = item.amount.ToString();
			}

            // The character handler is added only when an item is bound; an empty slot subscribes
            // to nothing.
            character.onActionSchemeAvailable += new Action<bool>(this.OnCharacterActionSchemeAvailable);
			item.onSelected += new Action(this.OnItemSelected);
			item.onDeselected += new Action(this.OnItemDeselected);
		}
		else
		{
			this.button.interactable = false;
			if (this.icon != null)
			{
				this.icon.sprite = ((this.emptySprite == null) ? null : this.emptySprite);
				this.icon.color = ((this.emptySprite == null) ? hiddenColor : shownColor);
			}
			if (this.countLabel != null)
			{
				this.countLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// A missing item or character is logged rather than thrown, and clicks made without player
	/// control are ignored without logging.
	/// </summary>
	public void OnButtonClick()
	{
		if (BattleController.Control.isGamerControl)
		{
			if (this.item != null)
			{
				if (this.character != null)
				{
					if (!this.character.isActionRunning)
					{
						this.character.SelectItem(this.item);
					}
				}
				else
				{
					this.logger.Error("character is null");
				}
			}
			else
			{
				this.logger.Error("item is null");
			}
		}
	}

	private void OnItemSelected()
	{
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(true);
		}
	}

	private void OnItemDeselected()
	{
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(false);
		}
	}

	private void OnCharacterActionSchemeAvailable(bool value)
	{
		// Only a false value acts: the button is disabled until SetupItem runs again.
		if (!value)
		{
			this.button.interactable = false;
		}
	}
}
