using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's picture (an item or ability icon). </summary>
public class PopupTooltipImage : AbstractUIItem
{
	[SerializeField] private Image image = null;

	public void Setup(Sprite sprite)
	{
		if (image != null)
		{
			image.sprite = sprite;
			image.enabled = sprite != null;
		}
	}
}
