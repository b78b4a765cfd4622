/*
 * Extension helpers over the game's enums: flag tests on any enum, groupings of placeholder,
 * subtype, weakness and param values, and builders of locale keys and localized strings. Most keys
 * come from the value's ToString(), turned from upper snake case into Pascal case by ToPascal.
 * Params and character subtypes instead index fixed name arrays by their numeric value, so those
 * arrays must follow the enum order. Localized strings are fetched through
 * LocaleResources.GetStringByName.
 */
using System;
using System.Text;

/// <summary> Flag tests and locale keys of the game's enums. Keys follow the dictionaries' "Section/PascalName/Name" pattern. </summary>
public static class EnumExtensions
{
	#region Flags

	/// <summary> True if the mask holds every bit of the flag. </summary>
	public static bool Has<T>(this T mask, T flag) where T : struct, Enum
	{
		// Enum.HasFlag treats a zero flag as contained in every mask, so Has(mask, 0) is always
		// true.
		return mask.HasFlag(flag);
	}

	/// <summary> True if the mask holds any of the flags. </summary>
	public static bool Has<T>(this T mask, params T[] flags) where T : struct, Enum
	{
		// With no flags the result is false. A zero flag anywhere in the list makes it true, as
		// with the single-flag overload.
		for (int i = 0; i < flags.Length; i++)
		{
			if (mask.HasFlag(flags[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static string ToFlagsString(this ERogueLikeTileMark mark)
	{
		return EnumUtils.ToMaskString(mark);
	}

	#endregion

	#region Kinds

	public static bool IsRight(this ECharacterPlaceholderType type)
	{
		return type == ECharacterPlaceholderType.RIGHT_TOP || type == ECharacterPlaceholderType.RIGHT_MIDDLE ||
			type == ECharacterPlaceholderType.RIGHT_BOTTOM || type == ECharacterPlaceholderType.RIGHT_OFFSCREEN;
	}

	public static bool IsLikeBoss(this ECharacterSubType subType)
	{
		// SINLORD counts as a boss here, so callers treat both subtypes alike.
		return subType == ECharacterSubType.BOSS || subType == ECharacterSubType.SINLORD;
	}

	public static bool IsMagic(this ECharacterWeakness weakness)
	{
		// Magic is defined by exclusion: every weakness other than PHYSICAL and BLOOD counts as
		// magic, including any value added to the enum later.
		return weakness != ECharacterWeakness.PHYSICAL && weakness != ECharacterWeakness.BLOOD;
	}

	public static bool IsPercent(this ECharacterParam param)
	{
		// These params hold percentages; every other param falls through to false.
		switch (param)
		{
			case ECharacterParam.EVASION:
			case ECharacterParam.CRITICAL_CHANCE:
			case ECharacterParam.BLOCK_CHANCE:
			case ECharacterParam.BLOCK_PERCENT:
			case ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER:
			case ECharacterParam.MAGIC_DAMAGE_MULTIPLIER:
			case ECharacterParam.HP_REGENERATION_MULTIPLIER:
				return true;
		}
		return false;
	}

	#endregion

	#region Localization

	// Names by value, for the enums whose aliases make ToString() ambiguous.
	private static readonly string[] PARAM_NAMES = { "Hp", "Rage", "Power", "Speed", "Evasion", "Armor", "CriticalChance", "BlockChance",
		"BlockPercent", "PhysicsDamageMultiplier", "MagicDamageMultiplier", "PhysicsDamageChange", "MagicDamageChange", "HpRegenerationMultiplier" };
	/// <summary>
	/// Indexed by (int)type, so the entries must match the enum order. A value of 4 or more would
	/// throw IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] SUB_TYPE_NAMES = { "Heroes", "Monsters", "Bosses", "Sinlords" };

	public static string ToLocaleKey(this EBattleCounterType type)
	{
		// The key part comes from ToPascal. For example, a value named HP_REGEN gives
		// "UI/BattleResultWindow/Stats/HpRegen".
		return "UI/BattleResultWindow/Stats/" + ToPascal(type.ToString());
	}

	public static string ToLocaleKey(this ECraftType type)
	{
		return "UI/ManagementWindow/Craft/" + ToPascal(type.ToString()) + "/Title";
	}

	public static string ToLocaleKey(this ECharacterSubType type)
	{
		return "UI/ManagementWindow/Bestiary/" + SUB_TYPE_NAMES[(int)type] + "/Title";
	}

	public static string ToLocalizedString(this ECharacterParam param)
	{
		// PARAM_NAMES has 14 entries looked up by (int)param, so the param enum must keep this
		// order and stay within 0..13.
		return LocaleResources.GetStringByName("CharacterParams/" + PARAM_NAMES[(int)param] + "/Name");
	}

	public static string ToLocalizedString(this ECharacterWeakness weakness, bool isShort)
	{
		// isShort picks the "/Short" key of the weakness instead of its "/Name" key.
		return LocaleResources.GetStringByName("CharacterWeaknesses/" + ToPascal(weakness.ToString()) + (isShort ? "/Short" : "/Name"));
	}

	public static string ToLocalizedString(this EFittingItemSlot slot)
	{
		return LocaleResources.GetStringByName("FittingItemSlots/" + ToPascal(slot.ToString()) + "/Name");
	}

	public static string ToLocalizedString(this ERogueLikeTileType type)
	{
		return LocaleResources.GetStringByName("RogueLikeEvents/" + ToPascal(type.ToString()) + "/Name");
	}

	public static string ToLocalizedNameString(this EPassiveEffectType type)
	{
		return LocaleResources.GetStringByName("PassiveEffects/" + ToPascal(type.ToString()) + "/Name");
	}

	public static string ToLocaleDescriptionString(this EPassiveEffectType type)
	{
		return LocaleResources.GetStringByName("PassiveEffects/" + ToPascal(type.ToString()) + "/Description");
	}

	/// <summary> "CHANGE_PARAM" to "ChangeParam". </summary>
	private static string ToPascal(string name)
	{
		StringBuilder sb = new StringBuilder(name.Length);
		// Starting with upper set capitalises the first letter. Each underscore is dropped and
		// capitalises the next letter, so repeated underscores collapse and a trailing one
		// disappears. All other letters are lowercased, so a mixed-case name such as "BlockChance"
		// becomes "Blockchance".
		bool upper = true;
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (c == '_')
			{
				upper = true;
				continue;
			}
			sb.Append(upper ? char.ToUpperInvariant(c) : char.ToLowerInvariant(c));
			upper = false;
		}
		return sb.ToString();
	}

	#endregion
}
