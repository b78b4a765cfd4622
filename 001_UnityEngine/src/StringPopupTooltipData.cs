/*
 * Fills a popup tooltip from a title key and a description key, adding a header and a text for
 * whichever key is set.
 */
using UnityEngine;

/// <summary> A popup tooltip of a localized title and description. </summary>
public class StringPopupTooltipData : IPopupTooltipData
{
	private readonly string titleLocaleKey;
	private readonly string descLocaleKey;

	public StringPopupTooltipData(string titleLocaleKey, string descLocaleKey)
	{
		this.titleLocaleKey = titleLocaleKey;
		this.descLocaleKey = descLocaleKey;
	}

	public bool Build(PopupTooltip tooltip)
	{
		// When neither key is set, the method returns false without touching the tooltip.
		if (string.IsNullOrEmpty(titleLocaleKey) && string.IsNullOrEmpty(descLocaleKey))
		{
			return false;
		}
		tooltip.Begin();
		if (!string.IsNullOrEmpty(titleLocaleKey))
		{
			// The title is resolved here, while the description is passed on as a key.
			tooltip.AddHeader(LocaleResources.GetStringByName(titleLocaleKey), string.Empty);
		}
		if (!string.IsNullOrEmpty(descLocaleKey))
		{
			tooltip.AddLocalizedText(descLocaleKey, string.Empty, Color.white);
		}
		tooltip.End();
		return true;
	}
}
