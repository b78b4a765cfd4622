/*
 * Fills one result-screen row, putting the counter type's locale key in the key label and its
 * integer value as plain text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleResultWindowStatsItem : AbstractUIItem
{
	[SerializeField]
	private LocalizedText keyLabel;

	[SerializeField]
	private Text valueLabel;

	public void SetupItem(EBattleCounterType type, int value)
	{
		if (keyLabel != null)
		{
			keyLabel.LocaleKey = type.ToLocaleKey();
		}
		if (valueLabel != null)
		{
			valueLabel.text = value.ToString();
		}
	}
}
