using UnityEngine;

/// <summary> A popup tooltip's empty gap of a given height. </summary>
public class PopupTooltipSpace : AbstractUIItem
{
	public void Setup(float height)
	{
		if (rectTransform != null)
		{
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
		}
	}
}
