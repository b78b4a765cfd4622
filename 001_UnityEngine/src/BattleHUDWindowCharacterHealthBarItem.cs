/*
 * Keeps a health bar positioned over one character and in step with its state. SetupItem picks a
 * background by character class, draws health and stun state once, and then subscribes to the
 * character's health, passive-effect, revive, death and action-scheme events. It also subscribes
 * to the static Character selection events. OnDestroy removes these handlers. LateUpdate projects
 * the bar onto the canvas every frame so that it follows the character. Death hides every child of
 * the bar and revival shows the children again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleHUDWindowCharacterHealthBarItem : AbstractUIItem
{
	[SerializeField]
	private Image healthBarSlider;

	[SerializeField]
	private Text healthBarLabel;

	[SerializeField]
	private Image healthBarImage;

	[SerializeField]
	private Sprite warriorBarSprite;

	[SerializeField]
	private Sprite archerBarSprite;

	[SerializeField]
	private Sprite mageBarSprite;

	[SerializeField]
	private GameObject stunGroup;

	[SerializeField]
	private ImageAnimator stun01;

	[SerializeField]
	private ImageAnimator stun02;

	[SerializeField]
	private ImageAnimator stun03;

	[SerializeField]
	private GameObject selectionAlly;

	[SerializeField]
	private GameObject selectionEnemy;

	/// <summary>
	/// The clip name played by each of the three stun animators.
	/// </summary>
	private const string STUN_ANIMATION_NAME = "run";

	public Canvas canvas
	{
		get;
		private set;
	}

	public Character character
	{
		get;
		private set;
	}

	/// <summary>
	/// Only the children are toggled; this object itself stays active, so LateUpdate keeps
	/// positioning it while it is hidden.
	/// </summary>
	private void SetVisible(bool value)
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(value);
		}
	}

	public void SetupItem(Canvas canvas, Character character)
	{
		this.canvas = canvas;
		this.character = character;
		if (this.character != null)
		{
			// Character types other than these three keep whatever sprite healthBarImage already
			// has.
			switch (this.character.characterType)
			{
			case ECharacterType.WARRIOR:
				this.SetupBackgrounds(this.warriorBarSprite);
				break;
			case ECharacterType.ARCHER:
				this.SetupBackgrounds(this.archerBarSprite);
				break;
			case ECharacterType.MAGE:
				this.SetupBackgrounds(this.mageBarSprite);
				break;
			}
			// The initial health and stun state are drawn before subscribing, because the events
			// only report later changes.
			this.OnHealthChanged(this.character.curHealth, this.character.maxHealth);
			this.character.onHealthChanged += new Action<int, int>(this.OnHealthChanged);
			this.OnPassiveEffectChanged(EPassiveEffectType.STUN, this.character.GetPassiveEffectCount(EPassiveEffectType.STUN));
			this.character.onPassiveEffectChanged += new Action<EPassiveEffectType, int>(this.OnPassiveEffectChanged);
			this.character.onRevive += new Action(this.OnRevive);
			this.character.onDeath += new Action(this.OnDeath);
			this.character.onActionSchemeRunning += new Action(this.OnCharacterActionSchemeRunning);
		}
		// The static selection events fire for every character, so each handler compares its
		// argument with this bar's character. The current team's existing selection is applied
		// now, so a bar created after a selection still shows it.
		Character selected = (BattleController.Team.current != null) ? BattleController.Team.current.selected : null;
		this.OnCharacterSelected(selected);
		Character.onSelected += new Action<Character>(this.OnCharacterSelected);
		Character.onDeselected += new Action<Character>(this.OnCharacterDeselected);
		// Passing null always turns the enemy marker off at setup.
		this.OnEnemySelected(null);
		this.UpdatePosition();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The static events hold a reference to this bar, so they are removed even when no
		// character was bound.
		Character.onSelected -= new Action<Character>(this.OnCharacterSelected);
		Character.onDeselected -= new Action<Character>(this.OnCharacterDeselected);
		if (this.character != null)
		{
			this.character.onRevive -= new Action(this.OnRevive);
			this.character.onDeath -= new Action(this.OnDeath);
			this.character.onPassiveEffectChanged -= new Action<EPassiveEffectType, int>(this.OnPassiveEffectChanged);
			this.character.onHealthChanged -= new Action<int, int>(this.OnHealthChanged);
			this.character.GetParam(ECharacterParam.HP).onChanged -= new Action<int>(this.OnMaxHealthChanged);
			this.character.onActionSchemeRunning -= new Action(this.OnCharacterActionSchemeRunning);
		}
	}

	/// <summary>
	/// LateUpdate runs after the frame's Update calls, so the bar uses the character's position for
	/// this frame.
	/// </summary>
	public void LateUpdate()
	{
		this.UpdatePosition();
	}

	private void SetupBackgrounds(Sprite sprite)
	{
		if (this.healthBarImage != null)
		{
			this.healthBarImage.sprite = sprite;
		}
	}

	private void UpdatePosition()
	{
		if (this.character != null)
		{
			Vector3 worldPosition;
			// The INFO_SOCKET world position is preferred. Without that socket, the bar is
			// anchored to the character's transform, offset upward by a quarter of its UI height.
			if (this.character.GetSocketWorldPosition(Constants.Sockets.INFO_SOCKET, out worldPosition))
			{
				ScreenHelper.SetUIPosition(base.rectTransform, this.canvas, worldPosition, Vector2.zero);
			}
			else
			{
				ScreenHelper.SetUIPosition(base.rectTransform, this.canvas, this.character.transform, Vector2.up * this.character.sizeUI.y * 0.25f);
			}
		}
	}

	private void OnRevive()
	{
		this.SetVisible(true);
	}

	private void OnDeath()
	{
		this.SetVisible(false);
	}

	private void OnHealthChanged(int curHealth, int maxHealth)
	{
		if (this.healthBarSlider != null)
		{
			// Zero max health gives an empty bar instead of dividing by zero; otherwise, for
			// example, 30 of 120 gives a fill of 0.25.
			this.healthBarSlider.fillAmount = ((maxHealth != 0) ? ((float)curHealth / (float)maxHealth) : 0f);
		}
		if (this.healthBarLabel != null)
		{
			ETeamType teamType = this.character.team.teamType;
			// Left-team characters always show their number. Right-team characters show it only
			// when the bestiary mask for their base id and level has HEALTH, and show ???
			// otherwise. Any other team type leaves the label unchanged.
			if (teamType != ETeamType.TEAM_LEFT)
			{
				if (teamType == ETeamType.TEAM_RIGHT)
				{
					ECharacterInfoMask bestiaryMask = BestiaryHelper.GetBestiaryMask(this.character.baseId, this.character.level);
					this.healthBarLabel.text = (bestiaryMask.Has(ECharacterInfoMask.HEALTH) ? curHealth.ToString() : "???");
				}
			}
			else
			{
				this.healthBarLabel.text = curHealth.ToString();
			}
		}
	}

	/// <summary>
	/// Redraws the bar with the new maximum and the character's current health.
	/// </summary>
	private void OnMaxHealthChanged(int maxHealth)
	{
		this.OnHealthChanged(this.character.curHealth, maxHealth);
	}

	private void OnPassiveEffectChanged(EPassiveEffectType passiveEffect, int count)
	{
		if (passiveEffect == EPassiveEffectType.STUN)
		{
			// Any positive stun count shows the stun group and zero hides it; other effect types
			// are ignored.
			bool stunned = count > 0;
			if (this.stunGroup != null)
			{
				this.stunGroup.SetActive(stunned);
			}
			if (stunned)
			{
				if (this.stun01 != null)
				{
					this.stun01.Play(STUN_ANIMATION_NAME, 0f, null);
				}
				if (this.stun02 != null)
				{
					this.stun02.Play(STUN_ANIMATION_NAME, 0.33f, null);
				}
				if (this.stun03 != null)
				{
					this.stun03.Play(STUN_ANIMATION_NAME, 0.66f, null);
				}
			}
		}
	}

	private void OnCharacterSelected(Character selected)
	{
		// Only a player character that is exactly the selected one shows the ally marker. Any
		// other selection hides it, so selecting a new character clears the marker on the previous
		// bar.
		bool isSelected = this.character != null && this.character.isGamer && this.character == selected;
		if (this.selectionAlly != null)
		{
			this.selectionAlly.SetActive(isSelected);
		}
	}

	private void OnCharacterDeselected(Character deselected)
	{
		bool isDeselected = this.character != null && this.character == deselected;
		if (isDeselected && this.selectionAlly != null)
		{
			this.selectionAlly.SetActive(false);
		}
	}

	/// <summary>
	/// Starting an action scheme clears this bar's ally marker, as if its character had been
	/// deselected.
	/// </summary>
	private void OnCharacterActionSchemeRunning()
	{
		this.OnCharacterDeselected(this.character);
	}

	private void OnEnemySelected(Character selected)
	{
		// Same rule as the ally marker, but the character must be an enemy.
		bool isSelected = this.character != null && this.character.isEnemy && this.character == selected;
		if (this.selectionEnemy != null)
		{
			this.selectionEnemy.SetActive(isSelected);
		}
	}

	private void OnEnemyDeselected(Character deselected)
	{
		// The marker is cleared only when the deselected character is this bar's own character.
		bool isDeselected = this.character != null && this.character == deselected;
		if (isDeselected && this.selectionEnemy != null)
		{
			this.selectionEnemy.SetActive(false);
		}
	}
}
