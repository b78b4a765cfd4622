/*
 * Builds an ability tooltip between Begin and End: icon, name header, an optional description and
 * a cooldown row. It returns false without touching the tooltip when the ability or its entity is
 * missing.
 */
using UnityEngine;

/// <summary> The popup tooltip of a rogue-like map ability: icon, name, description, cooldown (turns left or its length). </summary>
public class RogueLikeAbilityPopupTooltipData : IPopupTooltipData
{
	private readonly AbstractRogueLikeAbility ability;

	public RogueLikeAbilityPopupTooltipData(AbstractRogueLikeAbility ability)
	{
		this.ability = ability;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (ability == null || ability.entity == null)
		{
			return false;
		}
		RogueLikeAbilityEntity entity = ability.entity;
		tooltip.Begin();
		tooltip.AddAbilityIcon(Resources.Load<Sprite>(entity.IconName));
		tooltip.AddHeader(LocaleResources.GetStringByName(entity.NameLocaleKey), string.Empty);
		if (!string.IsNullOrEmpty(entity.DescriptionLocaleKey))
		{
			tooltip.AddLocalizedText(entity.DescriptionLocaleKey, string.Empty, Color.white);
		}
		// A ready ability shows its full cooldown length; one cooling down shows what is left.
		// With entity Cooldown 3 and 1 left, the row reads CooldownLeft 1. No row is added when
		// the chosen number is 0 or below.
		int cooldown = ability.isReady ? entity.Cooldown : ability.cooldown;
		if (cooldown > 0)
		{
			tooltip.AddKeyValueText(LocaleResources.GetStringByName(ability.isReady ? "UI/PopupTooltip/Cooldown" : "UI/PopupTooltip/CooldownLeft"), Color.grey, PopupTooltip.FontSize.DESCRIPTION, cooldown.ToString(), Color.white, PopupTooltip.FontSize.DESCRIPTION);
		}
		tooltip.End();
		return true;
	}
}
