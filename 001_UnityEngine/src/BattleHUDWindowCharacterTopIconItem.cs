/*
 * Drives one character's portrait in the battle HUD's top bar. SetupItem binds a Character,
 * applies its current health, death and selection state, then subscribes to its events so the fill
 * bar, greyscale and raised position follow later changes. Awake must run first, because it
 * records the resting position and prepares the material that the greyscale calls act on.
 * OnDestroy removes every subscription, including the static selection event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleHUDWindowCharacterTopIconItem : AbstractUIItem
{
	public Character character { get; private set; }

	[SerializeField]
	private RectTransform groupTransform;

	[SerializeField]
	private Vector2 groupTransformAnchoredOffset = Vector2.zero;

	[SerializeField]
	private Image backgroundSelected;

	[SerializeField]
	private Image backgroundIcon;

	[SerializeField]
	private Sprite leftTeamSprite;

	[SerializeField]
	private Sprite rightTeamSprite;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Image healthSlider;

	private Vector2 originGroupTransformPosition;

	private Material greyscaleMaterial;

	protected override void Awake()
	{
		base.Awake();
		originGroupTransformPosition = groupTransform.anchoredPosition;
		if (icon != null && icon.material != null)
		{
			// The clone gives this item its own material, so greyscaling one portrait does not
			// recolour every Image that shares the original. Both backgrounds reuse the same
			// clone.
			greyscaleMaterial = new Material(icon.material);
			icon.material = greyscaleMaterial;
		}
		if (backgroundSelected != null)
		{
			backgroundSelected.material = greyscaleMaterial;
		}
		if (backgroundIcon != null)
		{
			backgroundIcon.material = greyscaleMaterial;
		}
	}

	public void SetupItem(Character character)
	{
		this.character = character;
		if (this.character != null)
		{
			if (icon != null)
			{
				icon.sprite = this.character.icon;
			}
			// Current state is applied before subscribing, so the portrait is correct even if no
			// event fires for a while.
			OnHealthChanged(this.character.curHealth, this.character.maxHealth);
			this.character.onHealthChanged += OnHealthChanged;
			if (this.character.isDead)
			{
				OnDeath();
			}
			else if (this.character.isAlive)
			{
				OnRevive();
			}
			this.character.onDeath += OnDeath;
			this.character.onRevive += OnRevive;
		}
		if (backgroundIcon != null)
		{
			backgroundIcon.sprite = (character.team.teamType == ETeamType.TEAM_LEFT) ? leftTeamSprite : rightTeamSprite;
		}
		if (BattleController.Team.current != null)
		{
			OnCharacterSelected(BattleController.Team.current.selected);
		}
		else
		{
			OnCharacterSelected(null);
		}
		// This is a static event, so every item hears every selection and compares the selected
		// character with its own.
		Character.onSelected += OnCharacterSelected;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (character != null)
		{
			character.onHealthChanged -= OnHealthChanged;
			character.onDeath -= OnDeath;
			character.onRevive -= OnRevive;
			character = null;
		}
		Character.onSelected -= OnCharacterSelected;
	}

	private void OnCharacterSelected(Character member)
	{
		if (character != null && character == member)
		{
			// Example: an origin of (0, 0) with an offset of (0, 12) raises the selected portrait
			// to (0, 12). Deselecting restores the exact origin captured in Awake.
			groupTransform.anchoredPosition = originGroupTransformPosition + groupTransformAnchoredOffset;
			if (backgroundSelected != null)
			{
				backgroundSelected.enabled = true;
			}
		}
		else
		{
			groupTransform.anchoredPosition = originGroupTransformPosition;
			if (backgroundSelected != null)
			{
				backgroundSelected.enabled = false;
			}
		}
	}

	private void OnHealthChanged(int curHealth, int maxHealth)
	{
		if (healthSlider != null)
		{
			// Example: 30 of 120 health gives 0.25. A maxHealth of zero shows an empty bar instead
			// of dividing by zero.
			healthSlider.fillAmount = ((maxHealth != 0) ? ((float)curHealth / (float)maxHealth) : 0f);
		}
	}

	private void OnRevive()
	{
		Greyscale.SetGreyscale(icon, false);
		Greyscale.SetGreyscale(backgroundSelected, false);
		Greyscale.SetGreyscale(backgroundIcon, false);
	}

	private void OnDeath()
	{
		Greyscale.SetGreyscale(icon, true);
		Greyscale.SetGreyscale(backgroundSelected, true);
		Greyscale.SetGreyscale(backgroundIcon, true);
	}
}
