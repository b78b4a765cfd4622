using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's closing line on a colored background. </summary>
public class PopupTooltipFooter : AbstractUIItem
{
	[SerializeField] private Text label = null;
	[SerializeField] private Image background = null;

	public void Setup(TextInfo text, Color backgroundColor)
	{
		PopupTooltipUtility.Apply(label, text);
		if (background != null)
		{
			background.color = backgroundColor;
		}
	}
}
