/*
 * Fills a tooltip's portrait and its health and rage bars. Any unassigned serialized part is
 * skipped, so a prefab may leave out any of them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> A popup tooltip's character portrait with its health and rage bars. </summary>
public class PopupTooltipCharacterIconAndBars : AbstractUIItem
{
	[SerializeField] private Image icon = null;
	[SerializeField] private Text healthLabel = null;
	[SerializeField] private Image healthBar = null;
	[SerializeField] private Text rageLabel = null;
	[SerializeField] private Image rageBar = null;

	public void Setup(Sprite sprite, string healthText, float health01, string rageText, float rage01)
	{
		if (icon != null)
		{
			icon.sprite = sprite;
		}
		SetBar(healthLabel, healthBar, healthText, health01);
		SetBar(rageLabel, rageBar, rageText, rage01);
	}

	private static void SetBar(Text label, Image bar, string text, float value01)
	{
		if (label != null)
		{
			label.text = text;
		}
		if (bar != null)
		{
			// fillAmount takes a 0..1 fraction, so 0.25 fills a quarter of the bar.
			bar.fillAmount = value01;
		}
	}
}
