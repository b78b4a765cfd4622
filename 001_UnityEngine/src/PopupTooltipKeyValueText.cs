using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's line "key ... value". </summary>
public class PopupTooltipKeyValueText : AbstractUIItem
{
	[SerializeField] private Text keyLabel = null;
	[SerializeField] private Text valueLabel = null;

	public void Setup(TextInfo key, TextInfo value)
	{
		PopupTooltipUtility.Apply(keyLabel, key);
		PopupTooltipUtility.Apply(valueLabel, value);
	}
}
