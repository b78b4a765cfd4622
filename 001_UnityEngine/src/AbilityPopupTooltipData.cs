using UnityEngine;

/// <summary> The popup tooltip of a battle ability: icon, name, rage cost and its description with the owner's parameters. </summary>
public class AbilityPopupTooltipData : IPopupTooltipData
{
	private readonly Ability ability;

	public AbilityPopupTooltipData(Ability ability)
	{
		this.ability = ability;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (ability == null || ability.entity == null)
		{
			return false;
		}
		AbilityEntity entity = ability.entity;
		tooltip.Begin();
		tooltip.AddAbilityIcon(Resources.Load<Sprite>(entity.IconName));
		tooltip.AddHeader(LocaleResources.GetStringByName(entity.AbilityNameLocaleKey), string.Empty);
		tooltip.AddText(ability.ToLocalizedDescription(), Color.white);
		if (entity.RageCost > 0)
		{
			tooltip.AddKeyValueText(LocaleResources.GetStringByName("UI/PopupTooltip/RageCost"), Color.grey, PopupTooltip.FontSize.DESCRIPTION, entity.RageCost.ToString(), Color.white, PopupTooltip.FontSize.DESCRIPTION);
		}
		tooltip.End();
		return true;
	}
}
