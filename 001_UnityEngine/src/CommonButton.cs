using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> A button whose target graphic takes the color of its state (normal, hover, disabled). </summary>
public class CommonButton : Button
{
	private GlobalButtonColor colors;
	private bool hasColors;
	private bool hovered;

	public void SetColors(GlobalButtonColor colors)
	{
		this.colors = colors;
		hasColors = true;
		UpdateColor();
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		hovered = true;
		UpdateColor();
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		hovered = false;
		UpdateColor();
	}

	// interactable may change at any time
	private void LateUpdate()
	{
		UpdateColor();
	}

	private void UpdateColor()
	{
		if (hasColors && targetGraphic != null)
		{
			targetGraphic.color = !IsInteractable() ? colors.disabled : hovered ? colors.hover : colors.normal;
		}
	}
}
