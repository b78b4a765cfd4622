/*
 * Builds a monster's tooltip from its entity alone and hides what the player's bestiary hasn't
 * revealed. The bestiary mask decides whether name and health show or become "???". AddWeaknesses,
 * which the battle tooltip also uses, lists weakness multipliers with the known ones marked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> The popup tooltip of a monster by its entity: what the bestiary knows of its name, level, health and weaknesses. </summary>
public class CharacterEntityPopupTooltipData : IPopupTooltipData
{
	private const string UNKNOWN = "???";

	private readonly CharacterEntity entity;

	public CharacterEntityPopupTooltipData(CharacterEntity entity)
	{
		this.entity = entity;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (entity == null)
		{
			return false;
		}
		// With no gamer loaded the mask is NONE, so name and health both show as "???".
		ECharacterInfoMask mask = GamerController.gamer != null ? BestiaryHelper.GetBestiaryMask(entity.BaseId, entity.Level) : ECharacterInfoMask.NONE;
		string health = mask.Has(ECharacterInfoMask.HEALTH) ? entity.ParamHP + "/" + entity.ParamHP : UNKNOWN;

		tooltip.Begin();
		tooltip.AddHeader(mask.Has(ECharacterInfoMask.NAME) ? LocaleResources.GetStringByName(entity.NameLocaleKey) : UNKNOWN, LevelText(entity.Level));
		tooltip.AddCharacterIcon(Resources.Load<Sprite>(entity.IconName), health, 1f, string.Empty, 0f);
		AddWeaknesses(tooltip, entity, null);
		tooltip.End();
		return true;
	}

	public static string LevelText(int level)
	{
		return LocaleResources.GetStringByName("UI/PopupTooltip/Level") + " " + level;
	}

	/// <summary> The entity's weaknesses with their damage factor (the character's own if given), those the bestiary knows marked known. </summary>
	public static void AddWeaknesses(PopupTooltip tooltip, CharacterEntity entity, ICharacter character)
	{
		if (entity.WeaknessElements == null || entity.WeaknessElements.Length == 0)
		{
			return;
		}
		Dictionary<ECharacterWeakness, float> weaknesses = new Dictionary<ECharacterWeakness, float>();
		foreach (WeaknessElement element in entity.WeaknessElements)
		{
			// Weakness ids with no dictionary entry are skipped. When two elements have the same
			// weakness, the later one's value is kept.
			CharacterWeaknessEntity weaknessEntity = GameDictionaries.GetEntityById<int, CharacterWeaknessEntity>(element.WeaknessId);
			if (weaknessEntity == null)
			{
				continue;
			}
			float value;
			// The given character's own value wins. Otherwise the element's custom value is used,
			// or else the game-wide default multiplier.
			if (character == null || !character.GetWeaknessValue(weaknessEntity.Weakness, out value))
			{
				value = element.IsCustomValue ? element.CustomValue : BuiltinSettingsController.GameplayWeaknessDefaultDamageMult;
			}
			weaknesses[weaknessEntity.Weakness] = value;
		}
		// Without a gamer, no weakness counts as known.
		HashSet<ECharacterWeakness> known = GamerController.gamer != null ? BestiaryHelper.GetBestiaryWeaknesses(entity.BaseId) : new HashSet<ECharacterWeakness>();
		tooltip.AddWeaknesses(weaknesses, known);
	}
}
