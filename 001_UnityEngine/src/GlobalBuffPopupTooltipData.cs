using UnityEngine;

/// <summary> The popup tooltip of a global buff: its title and the description of its modifiers. </summary>
public class GlobalBuffPopupTooltipData : IPopupTooltipData
{
	private readonly GlobalBuff buff;

	public GlobalBuffPopupTooltipData(GlobalBuff buff)
	{
		this.buff = buff;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (buff == null)
		{
			return false;
		}
		tooltip.Begin();
		tooltip.AddHeader(LocaleResources.GetStringByName(buff.titleLocaleKey) + buff.titleAdditionalText, string.Empty);
		tooltip.AddText(GlobalBuff.ToLocalizedDescription(buff), Color.white);
		tooltip.End();
		return true;
	}
}
