/*
 * Copies a text bundle onto a UI component, skipping null components. Plain text with an empty
 * string disables the Text instead. The localized version always assigns every field.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PopupTooltipUtility
{
	public static void Apply(Text text, TextInfo info)
	{
		if (text == null)
		{
			return;
		}

		if (info.text.Length > 0)
		{
			text.enabled = true;
			text.text = info.text;
			text.color = info.fontColor;
			text.fontSize = info.fontSize;
			text.fontStyle = info.fontStyle;
		}
		else
		{
			text.enabled = false;
		}
	}

	public static void Apply(LocalizedText text, LocalizedTextInfo info)
	{
		if (text == null)
		{
			return;
		}

		text.LocaleKey = info.localeKey;
		text.AdditionalText = info.additional;
		text.color = info.fontColor;
		text.fontSize = info.fontSize;
		text.fontStyle = info.fontStyle;
	}
}
