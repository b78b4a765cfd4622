/*
 * Builds the popup tooltip for a stack of passive effects. It shows the localized name and
 * description, the stack count when above one, and the turns left when positive.
 */
using UnityEngine;

/// <summary> The popup tooltip of a stack of passive effects: its name, description, stack count and turns left. </summary>
public class PassiveEffectPopupTooltipData : IPopupTooltipData
{
	private readonly IPassiveEffectStack stack;

	public PassiveEffectPopupTooltipData(IPassiveEffectStack stack)
	{
		this.stack = stack;
	}

	public bool Build(PopupTooltip tooltip)
	{
		// Without a stack nothing is built, and false tells the caller there is no tooltip.
		if (stack == null)
		{
			return false;
		}
		tooltip.Begin();
		tooltip.AddHeader(stack.ToLocalizedName(), string.Empty);
		tooltip.AddText(stack.ToLocalizedDescription(), Color.white);
		// A single stack shows no count line; three stacks show "x3".
		if (stack.stackCount > 1)
		{
			tooltip.AddKeyValueText(LocaleResources.GetStringByName("UI/PopupTooltip/Stack"), Color.grey, PopupTooltip.FontSize.DESCRIPTION, "x" + stack.stackCount, Color.white, PopupTooltip.FontSize.DESCRIPTION);
		}
		// A duration of zero or less shows no duration line.
		if (stack.stackDuration > 0)
		{
			tooltip.AddKeyValueText(LocaleResources.GetStringByName("UI/PopupTooltip/Duration"), Color.grey, PopupTooltip.FontSize.DESCRIPTION, stack.stackDuration.ToString(), Color.white, PopupTooltip.FontSize.DESCRIPTION);
		}
		tooltip.End();
		return true;
	}
}
