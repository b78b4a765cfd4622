using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's line of plain text (PopupTooltipText.cs holds the TextInfo structs). </summary>
public class PopupTooltipText : AbstractUIItem
{
	[SerializeField] private Text label = null;

	public void Setup(TextInfo info)
	{
		PopupTooltipUtility.Apply(label, info);
	}
}
