/*
 * Binds one tactic slot of the battle HUD to a Tactic. SetupItem first detaches from any
 * previously bound tactic, then draws the new tactic's readiness and subscribes to its ready and
 * selection events; OnDestroy detaches them again. The overlay is full while the tactic is not
 * ready. A click applies the tactic to whichever character is currently selected in the current
 * team.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

[UnityEngine.RequireComponent(typeof(Image))]
public class BattleHUDWindowCharacterTacticItem : AbstractUIItem
{
	[UnityEngine.SerializeField]
	private BattleHUDWindowCharacterTacticButton button;

	[UnityEngine.SerializeField]
	private Image icon;

	[UnityEngine.SerializeField]
	private Image overlay;

	[UnityEngine.SerializeField]
	private Image selected;

	[UnityEngine.SerializeField]
	private UnityEngine.Sprite emptySprite;

	public Tactic tactic
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();
		// The selection highlight starts hidden; the tactic's selection events toggle it later.
		if (this.selected != null)
		{
			this.selected.gameObject.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.tactic != null)
		{
			this.tactic.onReadyChanged -= new Action<bool>(this.OnReadyChanged);
			this.tactic.onSelected -= new Action(this.OnAbilitySelected);
			this.tactic.onDeselected -= new Action(this.OnAbilityDeselected);
			this.tactic = null;
		}
	}

	public void SetupItem(Tactic tactic)
	{
		UnityEngine.Color shownColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
		UnityEngine.Color hiddenColor = new UnityEngine.Color(0f, 0f, 0f, 0f);
		// Releasing the previous tactic lets the same slot be rebound without the old tactic still
		// driving this overlay and highlight.
		if (this.tactic != null)
		{
			this.tactic.onReadyChanged -= new Action<bool>(this.OnReadyChanged);
			this.tactic.onSelected -= new Action(this.OnAbilitySelected);
			this.tactic.onDeselected -= new Action(this.OnAbilityDeselected);
			this.tactic = null;
		}
		this.tactic = tactic;
		if (tactic != null)
		{
			this.button.interactable = true;
			if (this.icon != null)
			{
				this.icon.color = shownColor;
			}
			// Current readiness is drawn before subscribing, so the overlay is correct straight
			// away.
			this.OnReadyChanged(tactic.isReady);
			tactic.onReadyChanged += new Action<bool>(this.OnReadyChanged);
			tactic.onSelected += new Action(this.OnAbilitySelected);
			tactic.onDeselected += new Action(this.OnAbilityDeselected);
		}
		else
		{
			this.button.interactable = false;
			if (this.icon != null)
			{
				this.icon.sprite = ((this.emptySprite == null) ? null : this.emptySprite);
				this.icon.color = ((this.emptySprite == null) ? hiddenColor : shownColor);
			}
			if (this.overlay != null)
			{
				this.overlay.fillAmount = 0f;
			}
		}
	}

	public void OnButtonClick()
	{
		if (BattleController.Control.isGamerControl)
		{
			// The target is read from the current team at click time rather than stored in the
			// slot.
			Character selected = BattleController.Team.current.selected;
			if (selected != null)
			{
				if (!selected.isActionRunning)
				{
					if (this.tactic != null)
					{
						if (!selected.isActionRunning)
						{
							selected.SelectTactic(this.tactic);
						}
					}
				}
			}
		}
	}

	private void OnReadyChanged(bool isReady)
	{
		if (this.overlay != null)
		{
			// A tactic that is not ready covers the icon fully (fill 1); a ready tactic clears the
			// overlay (fill 0).
			this.overlay.fillAmount = ((!isReady) ? 1f : 0f);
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
