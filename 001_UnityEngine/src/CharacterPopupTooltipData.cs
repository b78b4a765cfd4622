/*
 * Builds a battle character's tooltip. The player's own characters show everything, while others
 * show only what the bestiary mask reveals, and passive effect stacks and weaknesses follow the
 * portrait.
 */
using UnityEngine;

/// <summary> The popup tooltip of a character in battle: name and level, portrait with health and rage, passive effects, weaknesses. </summary>
public class CharacterPopupTooltipData : IPopupTooltipData
{
	private readonly Character character;

	public CharacterPopupTooltipData(Character character)
	{
		this.character = character;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (character == null || character.characterEntity == null)
		{
			return false;
		}
		CharacterEntity entity = character.characterEntity;
		ECharacterInfoMask mask = character.isGamer ? EnumUtils.ALL_CHARACTER_INFO_MASK : BestiaryHelper.GetBestiaryMask(character.baseId, character.level);
		bool healthKnown = mask.Has(ECharacterInfoMask.HEALTH);

		tooltip.Begin();
		tooltip.AddHeader(mask.Has(ECharacterInfoMask.NAME) ? LocaleResources.GetStringByName(entity.NameLocaleKey) : "???", CharacterEntityPopupTooltipData.LevelText(character.level));
		// The health bar fill is shown even when the numbers are hidden, and a zero maximum gives
		// an empty bar instead of dividing by zero. Rage is never hidden.
		tooltip.AddCharacterIcon(character.icon,
			healthKnown ? character.curHealth + "/" + character.maxHealth : "???", character.maxHealth > 0 ? (float)character.curHealth / character.maxHealth : 0f,
			character.curRage + "/" + character.maxRage, character.maxRage > 0 ? (float)character.curRage / character.maxRage : 0f);
		if (character.buffManager != null)
		{
			PassiveEffectStacks stacks = character.buffManager.passiveEffectStacks;
			for (int i = 0; i < stacks.Count; i++)
			{
				IPassiveEffectStack stack = stacks.GetPassiveEffectStack(i);
				// Adds one white line per passive effect stack.
				tooltip.AddText(stack.ToLocalizedName(), Color.white);
			}
		}
		// Passing the character makes its own weakness values win over the entity's.
		CharacterEntityPopupTooltipData.AddWeaknesses(tooltip, entity, character);
		tooltip.End();
		return true;
	}
}
