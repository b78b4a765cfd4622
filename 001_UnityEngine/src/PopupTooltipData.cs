/*
 * Carries the hovered rect, mouse position and the object that builds the tooltip rows. invalid is
 * the default value: valid is false and data is null.
 */
using UnityEngine;

public struct PopupTooltipData
{
	public bool valid;
	public Rect guiRect;
	public Vector2 mousePosition;

	public IPopupTooltipData data;

	public PopupTooltipData(Rect guiRect, Vector2 mousePosition, IPopupTooltipData data)
	{
		valid = true;
		this.guiRect = guiRect;
		this.mousePosition = mousePosition;
		this.data = data;
	}

	public static PopupTooltipData invalid
	{
		get
		{
			return new PopupTooltipData();
		}
	}
}
