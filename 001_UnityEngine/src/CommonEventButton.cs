/*
 * Event button whose text is always upper-cased, set either directly or from a locale key with
 * optional format arguments.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CommonEventButton : AbstractEventButton
{
	public void SetupLocalizedText(string localeKey, string additionalText)
	{
		SetupLocalizedText(localeKey);
		// Only the appended text is upper-cased here, because SetupText has already upper-cased
		// the localized part.
		text += additionalText.ToUpperInvariant();
	}

	public void SetupLocalizedText(string localeKey, string[] args)
	{
		SetupText(LocaleResources.GetStringByName(localeKey, args));
	}

	public void SetupLocalizedText(string localeKey)
	{
		SetupText(LocaleResources.GetStringByName(localeKey));
	}

	public void SetupText(string str)
	{
		text = str?.ToUpperInvariant();
	}
}
