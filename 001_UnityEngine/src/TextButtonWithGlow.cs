/*
 * A Button that recolors its glow graphic and label gradient from one of three color sets:
 * disabled when not interactable, otherwise hover while the pointer is over it, otherwise normal.
 * Nothing changes until SetColors has supplied the sets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> A text button: its label's gradient and its glow take the colors of its state (normal, hover, disabled). </summary>
public class TextButtonWithGlow : Button
{
	[SerializeField] private TextGradient labelGradient = null;
	[SerializeField] private Graphic glow = null;

	private GlobalTextButtonWithGlowColor colors;
	private bool hasColors;
	private bool hovered;

	public void SetColors(GlobalTextButtonWithGlowColor colors)
	{
		this.colors = colors;
		hasColors = true;
		UpdateColors();
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		hovered = true;
		UpdateColors();
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		hovered = false;
		UpdateColors();
	}

	/// <summary>
	/// Reapplies the colors every frame, so a change of interactable state, which raises no pointer
	/// event, still shows.
	/// </summary>
	private void LateUpdate()
	{
		UpdateColors();
	}

	private void UpdateColors()
	{
		if (!hasColors)
		{
			return;
		}
		// Disabled takes priority over hover, so a hovered button that is not interactable shows
		// the disabled colors.
		GlobalGradientTextWithButtonColor state = !IsInteractable() ? colors.disabled : hovered ? colors.hover : colors.normal;
		if (glow != null)
		{
			glow.color = state.glowColor;
		}
		if (labelGradient != null)
		{
			GlobalGradientTextColor text = state.textGradientColors;
			labelGradient.SetColors(text.gradientType, text.offset, text.backwards, text.top, text.bottom);
		}
	}
}
