/*
 * Keeps an integer sinmeter value and shows it as the text of an optional localized label.
 * ChangeValue just calls SetValue, so both overwrite the value.
 */
using UnityEngine;

/// <summary> The HUD gauge of the location's sinmeter. </summary>
public class Sinmeter : MonoBehaviour, IChangesInfoTarget
{
	[SerializeField]
	private LocalizedText label;

	public int value { get; private set; }

	public Transform transformForChangesInfo => transform;

	public void SetValue(int value)
	{
		this.value = value;
		if (label != null)
		{
			label.LocaleKey = string.Empty;
			label.AdditionalText = value.ToString();
		}
	}

	public void ChangeValue(int value)
	{
		SetValue(value);
	}
}
