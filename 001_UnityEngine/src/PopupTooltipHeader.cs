using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's title with its subtitle. </summary>
public class PopupTooltipHeader : AbstractUIItem
{
	[SerializeField] private Text titleLabel = null;
	[SerializeField] private Text descLabel = null;

	public void Setup(TextInfo title, TextInfo desc)
	{
		PopupTooltipUtility.Apply(titleLabel, title);
		PopupTooltipUtility.Apply(descLabel, desc);
	}
}
