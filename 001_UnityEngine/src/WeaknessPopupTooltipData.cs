using UnityEngine;

/// <summary> The popup tooltip of a bestiary weakness: its name once known, and whether it works against this character. </summary>
public class WeaknessPopupTooltipData : IPopupTooltipData
{
	private readonly CharacterWeaknessEntity entity;
	private readonly bool isKnown;
	private readonly bool isAvailable;

	public WeaknessPopupTooltipData(CharacterWeaknessEntity entity, bool isKnown, bool isAvailable)
	{
		this.entity = entity;
		this.isKnown = isKnown;
		this.isAvailable = isAvailable;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (entity == null)
		{
			return false;
		}
		tooltip.Begin();
		if (isKnown)
		{
			tooltip.AddHeader(entity.Weakness.ToLocalizedString(false), entity.TextColor, string.Empty, Color.grey);
			if (!isAvailable)
			{
				tooltip.AddLocalizedText("UI/PopupTooltip/Weakness/Unavailable", string.Empty, Color.grey);
			}
		}
		else
		{
			tooltip.AddHeader("???", string.Empty);
			tooltip.AddLocalizedText("UI/PopupTooltip/Weakness/Unknown", string.Empty, Color.grey);
		}
		tooltip.End();
		return true;
	}
}
