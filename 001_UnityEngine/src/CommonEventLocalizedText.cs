/*
 * Fading event element whose label is chosen by assigning it a locale key.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonEventLocalizedText : AbstractEventElement
{
	[SerializeField] private LocalizedText label;

	public void SetupLocalizedText(string localeKey)
	{
		if (label != null)
			label.LocaleKey = localeKey;
	}
}
