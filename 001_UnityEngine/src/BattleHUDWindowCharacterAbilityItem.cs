/*
 * Binds one ability slot of the battle HUD to an Ability. SetupItem loads the icon and draws how
 * much rage is still missing. It also subscribes to the character's rage and action-scheme events
 * and to the ability's selection events, and OnDestroy removes those four handlers. A null ability
 * gives an empty slot with a disabled button and either the empty sprite or a transparent icon. A
 * click selects the ability on its character only while the player has control and no action is
 * running.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

[UnityEngine.RequireComponent(typeof(Image))]
public class BattleHUDWindowCharacterAbilityItem : AbstractUIItem
{
	[UnityEngine.SerializeField]
	private BattleHUDWindowCharacterAbilityButton button;

	[UnityEngine.SerializeField]
	private Image icon;

	[UnityEngine.SerializeField]
	private Image overlay;

	[UnityEngine.SerializeField]
	private Image selected;

	[UnityEngine.SerializeField]
	private Text cooldownLabel;

	[UnityEngine.SerializeField]
	private UnityEngine.Sprite emptySprite;

	public Ability ability
	{
		get;
		private set;
	}

	public BattleHUDWindowCharacterAbilityItem()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		// The selection highlight starts hidden; the ability's selection events toggle it
		// afterwards.
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribing needs the ability reference, so it runs before ability is cleared; with no
		// ability bound, no handlers were added.
		if (this.ability != null)
		{
			this.ability.character.onRageChanged -= new Action<int, int>(this.OnCharacterRageChanged);
			this.ability.character.onActionSchemeAvailable -= new Action<bool>(this.OnCharacterActionSchemeAvailable);
			this.ability.onSelected -= new Action(this.OnAbilitySelected);
			this.ability.onDeselected -= new Action(this.OnAbilityDeselected);
			this.ability = null;
		}
	}

	public void SetupItem(Ability ability)
	{
		// Opaque white leaves the sprite untinted, while the all-zero colour makes the icon fully
		// transparent.
		UnityEngine.Color shownColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
		UnityEngine.Color hiddenColor = new UnityEngine.Color(0f, 0f, 0f, 0f);
		this.ability = ability;
		if (ability != null)
		{
			this.button.interactable = true;
			if (this.icon != null)
			{
				this.icon.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(ability.entity.IconName);
				this.icon.color = shownColor;
			}
			// The current rage state is drawn once before subscribing, because the event only
			// reports changes after this point.
			this.OnCharacterRageChanged(ability.character.curRage, ability.character.maxRage);
			ability.character.onRageChanged += new Action<int, int>(this.OnCharacterRageChanged);
			ability.character.onActionSchemeAvailable += new Action<bool>(this.OnCharacterActionSchemeAvailable);
			ability.onSelected += new Action(this.OnAbilitySelected);
			ability.onDeselected += new Action(this.OnAbilityDeselected);
		}
		else
		{
			this.button.interactable = false;
			if (this.icon != null)
			{
				// With no empty sprite, the icon is cleared and made transparent rather than shown
				// as a blank white image.
				this.icon.sprite = ((this.emptySprite != null) ? this.emptySprite : null);
				this.icon.color = ((this.emptySprite != null) ? shownColor : hiddenColor);
			}
			if (this.overlay != null)
			{
				this.overlay.fillAmount = 0f;
			}
			if (this.cooldownLabel != null)
			{
				this.cooldownLabel.text = string.Empty;
			}
		}
	}

	public void OnButtonClick()
	{
		if (BattleController.Control.isGamerControl && this.ability != null && !this.ability.character.isActionRunning)
		{
			this.ability.character.SelectAbility(this.ability);
		}
	}

	private void OnCharacterRageChanged(int curRage, int maxRage)
	{
		int rageCost = this.ability.entity.RageCost;
		// An ability that costs no rage (zero or negative) never shows the overlay or a number,
		// whatever the character's rage.
		if (rageCost <= 0)
		{
			if (this.overlay != null)
			{
				this.overlay.fillAmount = 0f;
			}
			if (this.cooldownLabel != null)
			{
				this.cooldownLabel.text = string.Empty;
			}
			return;
		}
		// Example: cost 50 with 30 current rage gives 20, so the overlay is full and the label
		// reads 20; with 60 rage the value clamps to 0 and both clear.
		int missingRage = UnityEngine.Mathf.Max(0, rageCost - curRage);
		if (this.overlay != null)
		{
			this.overlay.fillAmount = ((missingRage > 0) ? 1f : 0f);
		}
		if (this.cooldownLabel != null)
		{
			this.cooldownLabel.text = ((missingRage > 0) ? missingRage.ToString() : string.Empty);
		}
	}

	private void OnCharacterActionSchemeAvailable(bool value)
	{
		// Only losing the action scheme is handled; the button stays disabled until SetupItem
		// enables it again.
		if (!value)
		{
			try
			{
				// The item is checked before the button is touched; any exception is logged
				// together with this item and then rethrown to the caller.
				if (this != null)
				{
					this.button.interactable = false;
				}
				else
				{
					logger.Error(TypeOf<BattleHUDWindowCharacterAbilityItem>.Name + " is null, why?");
				}
			}
			catch (Exception exception)
			{
				logger.Error(this);
				throw exception;
			}
		}
	}

	private void OnAbilitySelected()
	{
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(true);
		}
	}

	private void OnAbilityDeselected()
	{
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(false);
		}
	}
}
