using UnityEngine;

/// <summary> A popup tooltip's line of localized text. </summary>
public class PopupTooltipLocalizedText : AbstractUIItem
{
	[SerializeField] private LocalizedText label = null;

	public void Setup(LocalizedTextInfo info)
	{
		PopupTooltipUtility.Apply(label, info);
	}
}
