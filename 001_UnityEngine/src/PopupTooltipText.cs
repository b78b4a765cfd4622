/*
 * Value bundles of text plus colour, size and style passed to tooltip rows. LocalizedTextInfo
 * replaces the plain text with a locale key and extra text, which PopupTooltipUtility.Apply copies
 * onto a LocalizedText.
 */
using UnityEngine;
using UnityEngine.UI;

public struct TextInfo
{
	public string text;
	public Color fontColor;
	public int fontSize;
	public FontStyle fontStyle;

	public TextInfo(string text, Color fontColor, int fontSize, FontStyle fontStyle)
	{
		this.text = text;
		this.fontColor = fontColor;
		this.fontSize = fontSize;
		this.fontStyle = fontStyle;
	}
}

public struct LocalizedTextInfo
{
	public string localeKey;
	public string additional;
	public Color fontColor;
	public int fontSize;
	public FontStyle fontStyle;

	public LocalizedTextInfo(string localeKey, string additional, Color fontColor, int fontSize, FontStyle fontStyle)
	{
		this.localeKey = localeKey;
		this.additional = additional;
		this.fontColor = fontColor;
		this.fontSize = fontSize;
		this.fontStyle = fontStyle;
	}
}
