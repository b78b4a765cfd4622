/*
 * Turns data-defined global buffs into modifier objects and reads them back as numbers and
 * localized text. A buff is built either from an entity id, which is looked up and reduced to its
 * name key and element array, or from that array directly. Each element is mapped by type to a
 * concrete modifier class; elements of unmapped types are logged and skipped. Static helpers then
 * filter a modifier list by class, multiply the values of one type or sum them as integers.
 * Descriptions pick a buff or debuff locale key from the type's entity and reuse a shared static
 * StringBuilder, which each call clears first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Base for modifiers; it only stores the element's type, and subclasses supply the value, the
/// display string and whether the effect counts as a buff.
/// </summary>
public abstract class AbstractGlobalBuffModifier : IGlobalBuffModifier
{
	public abstract bool isBuff { get; }

	public abstract string modifierString { get; }

	public abstract float value { get; }

	public AbstractGlobalBuffModifier(GlobalBuffModifierElement element)
	{
		this.buffType = element.Type;
	}

	public EGlobalBuffModifierType buffType { get; private set; }

	/// <summary>
	/// Passes the colorized modifier string as the single format argument to the locale entry named
	/// by localeKey.
	/// </summary>
	public virtual string ToLocalizedString(string localeKey, string hexcode)
	{
		return LocaleResources.GetStringByName(localeKey, new object[]
		{
			this.modifierString.Colorize(hexcode)
		});
	}
}

/// <summary>
/// One displayed buff: an owner, the side it shows on, an icon, a title and the modifiers built
/// from its elements.
/// </summary>
public class GlobalBuff
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalBuff>();

	/// <summary>
	/// Shared buffer for ToLocalizedDescription(IGlobalBuffModifier); its contents are only valid
	/// until the next call.
	/// </summary>
	private static readonly StringBuilder sb = new StringBuilder();

	public GlobalBuff(object owner, bool sideAtRight, Sprite sprite, string titleLocaleKey, string titleAdditionalText)
	{
		this.sideAtRight = sideAtRight;
		this.owner = owner;
		this.sprite = sprite;
		this.titleLocaleKey = titleLocaleKey;
		this.titleAdditionalText = titleAdditionalText;
		this.modifiers = new List<IGlobalBuffModifier>();
	}

	public bool sideAtRight { get; private set; }

	public object owner { get; private set; }

	public Sprite sprite { get; private set; }

	public string titleLocaleKey { get; private set; }

	public string titleAdditionalText { get; private set; }

	public List<IGlobalBuffModifier> modifiers { get; private set; }

	/// <summary>
	/// Null modifiers are dropped, so the modifiers list never holds null entries.
	/// </summary>
	public void AddModifier(IGlobalBuffModifier modifier)
	{
		if (modifier == null)
		{
			return;
		}
		this.modifiers.Add(modifier);
	}

	/// <summary>
	/// Maps an element's type to its modifier class. Returns null for any type not listed here,
	/// which the caller logs. The tile-type mask is cast from the element's raw mask field.
	/// </summary>
	public static IGlobalBuffModifier Create(GlobalBuffModifierElement element)
	{
		switch (element.Type)
		{
		case EGlobalBuffModifierType.CURRENCY_IN_BATTLE_MULTIPLIER:
		case EGlobalBuffModifierType.RESOURCES_IN_BATTLE_MULTIPLIER:
			return new PercentGlobalBuffModifier(element);
		case EGlobalBuffModifierType.ADDITIONAL_MONSTER_LEVEL:
		case EGlobalBuffModifierType.ADDITIONAL_BOSS_AND_SINLORD_LEVEL:
			return new NegativeChangeGlobalBuffModifier(element);
		case EGlobalBuffModifierType.SINMETER_CHANGE_BY_USING_ITEM:
			return new SinmeterChangeByUseItemGlobalBuffModifier(element, element.UsableType);
		case EGlobalBuffModifierType.SINMETER_CHANGE_BY_USING_TILE_TYPE:
			return new SinmeterChangeByUseTileTypeGlobalBuffModifier(element, (ERogueLikeTileType)element.TileTypeMask);
		default:
			return null;
		}
	}

	public static GlobalBuff Create(object owner, bool sideAtRight, Sprite sprite, int globalBuffEntityId)
	{
		// Zero or negative ids mean no buff and return null without logging; an id with no entity
		// is logged as an error.
		if (globalBuffEntityId <= 0)
		{
			return null;
		}
		GlobalBuffEntity globalBuffEntity = GameDictionaries.GetEntityById<int, GlobalBuffEntity>(globalBuffEntityId);
		if (globalBuffEntity == null)
		{
			GlobalBuff.logger.Error("AddGlobalBuffs: entity is null for entityId=" + globalBuffEntityId);
			return null;
		}
		// Entity-based buffs get an empty additional title text.
		return GlobalBuff.Create(owner, sideAtRight, sprite, globalBuffEntity.NameLocaleKey, string.Empty, globalBuffEntity.Elements);
	}

	public static GlobalBuff Create(object owner, bool sideAtRight, Sprite sprite, string titleLocaleKey, string titleAdditionalText, GlobalBuffModifierElement[] elements)
	{
		if (owner == null)
		{
			GlobalBuff.logger.Error("Create: owner must be not null");
			return null;
		}
		// A buff with no elements is refused, so every non-null GlobalBuff came from at least one
		// element, although it can still end up with no modifiers if none of the types map.
		if (elements == null || elements.Length == 0)
		{
			GlobalBuff.logger.Error("Create: elements must be not null or have more than 0 elements");
			return null;
		}
		GlobalBuff globalBuff = new GlobalBuff(owner, sideAtRight, sprite, titleLocaleKey, titleAdditionalText);
		for (int i = 0; i < elements.Length; i++)
		{
			GlobalBuffModifierElement element = elements[i];
			IGlobalBuffModifier globalBuffModifier = GlobalBuff.Create(element);
			if (globalBuffModifier != null)
			{
				globalBuff.AddModifier(globalBuffModifier);
			}
			else
			{
				GlobalBuff.logger.Error("Create: can't create " + TypeOf<GlobalBuffModifierElement>.Name + " for type " + element.Type);
			}
		}
		return globalBuff;
	}

	/// <summary>
	/// Returns the modifiers that are of type T, in list order; a null list gives an empty list,
	/// never null.
	/// </summary>
	public static List<T> GetGlobalBuffList<T>(List<IGlobalBuffModifier> modificators)
	{
		List<T> list = new List<T>();
		if (modificators == null)
		{
			return list;
		}
		for (int i = 0; i < modificators.Count; i++)
		{
			IGlobalBuffModifier globalBuffModifier = modificators[i];
			if (globalBuffModifier is T)
			{
				list.Add((T)globalBuffModifier);
			}
		}
		return list;
	}

	/// <summary>
	/// Multiplies the value of every modifier of the given type, starting from 1. For example, two
	/// percent modifiers with values 1.5 and 0.8 give 1.5 × 0.8 = 1.2. No match or a null list
	/// gives 1, which leaves a caller's amount unchanged.
	/// </summary>
	public static float GetGlobalBuffMultiplier(List<IGlobalBuffModifier> modificators, EGlobalBuffModifierType type)
	{
		float multiplier = 1f;
		if (modificators == null)
		{
			return multiplier;
		}
		for (int i = 0; i < modificators.Count; i++)
		{
			IGlobalBuffModifier globalBuffModifier = modificators[i];
			if (globalBuffModifier.buffType == type)
			{
				multiplier *= globalBuffModifier.value;
			}
		}
		return multiplier;
	}

	/// <summary>
	/// Adds up the values of matching modifiers, starting from 0. Each value is truncated to int
	/// before it is added, so 1.6 + 1.6 gives 2, not 3.
	/// </summary>
	public static int GetGlobalBuffValue(List<IGlobalBuffModifier> modificators, EGlobalBuffModifierType type)
	{
		int total = 0;
		if (modificators == null)
		{
			return total;
		}
		for (int i = 0; i < modificators.Count; i++)
		{
			IGlobalBuffModifier globalBuffModifier = modificators[i];
			if (globalBuffModifier.buffType == type)
			{
				total += (int)globalBuffModifier.value;
			}
		}
		return total;
	}

	/// <summary>
	/// Joins the descriptions of all modifiers with newlines, with none after the last one; a buff
	/// with no modifiers gives an empty string.
	/// </summary>
	public static string ToLocalizedDescription(GlobalBuff buff)
	{
		string text = string.Empty;
		for (int i = 0; i < buff.modifiers.Count; i++)
		{
			IGlobalBuffModifier modifier = buff.modifiers[i];
			text += GlobalBuff.ToLocalizedDescription(modifier);
			if (i != buff.modifiers.Count - 1)
			{
				text += Environment.NewLine;
			}
		}
		return text;
	}

	public static string ToLocalizedDescription(IGlobalBuffModifier modifier)
	{
		// Clearing the shared builder first keeps text from an earlier call out of the result.
		GlobalBuff.sb.Length = 0;
		GlobalBuffModifierTypeEntity globalBuffModifierTypeEntityByType = GameDictionaries.GetGlobalBuffModifierTypeEntityByType(modifier.buffType);
		if (globalBuffModifierTypeEntityByType != null)
		{
			string text = string.Empty;
			// isBuff picks both the locale key and the color, so a subclass that flips isBuff
			// changes the whole sentence as well as its color.
			if (modifier.isBuff)
			{
				text = modifier.ToLocalizedString(globalBuffModifierTypeEntityByType.BuffLocaleKey, "#2DCF31");
			}
			else
			{
				text = modifier.ToLocalizedString(globalBuffModifierTypeEntityByType.DebuffLocaleKey, "#FE541C");
			}
			GlobalBuff.sb.Append(text);
			return GlobalBuff.sb.ToString();
		}
		// Types with no type entity come back as a readable placeholder instead of throwing.
		return "UNKNOWN " + modifier.buffType;
	}
}

/// <summary>
/// Modifier holding an integer change value; its display string is formatted once in the
/// constructor from that value.
/// </summary>
public abstract class AbstractChangeGlobalBuffModifier : AbstractGlobalBuffModifier
{
	public AbstractChangeGlobalBuffModifier(GlobalBuffModifierElement element) : base(element)
	{
		this._value = element.ChangeValue;
		// Runs after _value is set because GetModifierString formats _value.
		this._modifierString = this.GetModifierString();
	}

	public override float value
	{
		get
		{
			return (float)this._value;
		}
	}

	public override string modifierString
	{
		get
		{
			return this._modifierString;
		}
	}

	public string GetModifierString()
	{
		return this._value.ToPrettyString();
	}

	private int _value;

	private string _modifierString = string.Empty;
}

public abstract class AbstractUseItemGlobalBuffModifier : AbstractChangeGlobalBuffModifier
{
	public AbstractUseItemGlobalBuffModifier(GlobalBuffModifierElement element, EUsableItemType usableType) : base(element)
	{
		this.usableType = usableType;
	}

	public EUsableItemType usableType { get; private set; }

	/// <summary>
	/// The base check only compares the item type and reports a delta of 0; subclasses add their
	/// change on a match.
	/// </summary>
	public virtual bool Affected(EUsableItemType usableType, out int sinmeterDelta)
	{
		sinmeterDelta = 0;
		return this.usableType == usableType;
	}
}

public abstract class AbstractUseTileTypeGlobalBuffModifier : AbstractChangeGlobalBuffModifier
{
	public AbstractUseTileTypeGlobalBuffModifier(GlobalBuffModifierElement element, ERogueLikeTileType tileTypeMask) : base(element)
	{
		this.tileTypeMask = tileTypeMask;
	}

	public ERogueLikeTileType tileTypeMask { get; private set; }

	public virtual bool Affected(ERogueLikeTileType tileType, out int sinmeterDelta)
	{
		sinmeterDelta = 0;
		// Tests the given tile type against the stored mask with Has, so a mask made of several
		// types matches any one of them.
		return this.tileTypeMask.Has(tileType);
	}
}

/// <summary>
/// Counts as a buff only when the change is zero or below. For example, +2 on an additional-level
/// type is shown with the debuff key and color, and -1 with the buff ones.
/// </summary>
public class NegativeChangeGlobalBuffModifier : AbstractChangeGlobalBuffModifier
{
	public NegativeChangeGlobalBuffModifier(GlobalBuffModifierElement element) : base(element)
	{
	}

	public override bool isBuff
	{
		get
		{
			return this.value <= 0f;
		}
	}
}

/// <summary>
/// Reads PercentValue as a percentage of the base amount. For 150 the multiplier is 1.5, the text
/// is "50%" and isBuff is true; for 80 the multiplier is 0.8, the text is "-20%" and isBuff is
/// false. value returns the multiplier, so GetGlobalBuffMultiplier can combine these modifiers by
/// multiplying.
/// </summary>
public class PercentGlobalBuffModifier : AbstractGlobalBuffModifier
{
	public PercentGlobalBuffModifier(GlobalBuffModifierElement element) : base(element)
	{
		this.percent100 = (float)element.PercentValue;
		this.multiplier = this.percent100 / 100f;
		this._modifierString = this.percent100 - 100f + "%";
	}

	public override bool isBuff
	{
		get
		{
			return this.percent100 >= 100f;
		}
	}

	public float percent100 { get; private set; }

	public float multiplier { get; private set; }

	public override string modifierString
	{
		get
		{
			return this._modifierString;
		}
	}

	public override float value
	{
		get
		{
			return this.multiplier;
		}
	}

	private string _modifierString = string.Empty;
}

/// <summary>
/// Mirror of the negative-change modifier: a change of zero or more counts as a buff.
/// </summary>
public class PositiveChangeGlobalBuffModifier : AbstractChangeGlobalBuffModifier
{
	public PositiveChangeGlobalBuffModifier(GlobalBuffModifierElement element) : base(element)
	{
	}

	public override bool isBuff
	{
		get
		{
			return this.value >= 0f;
		}
	}
}

/// <summary>
/// Changes the sin meter when a tile of one of the masked types is used. A change of zero or below
/// counts as a buff.
/// </summary>
public class SinmeterChangeByUseTileTypeGlobalBuffModifier : AbstractUseTileTypeGlobalBuffModifier
{
	public SinmeterChangeByUseTileTypeGlobalBuffModifier(GlobalBuffModifierElement element, ERogueLikeTileType tileTypeMask) : base(element, tileTypeMask)
	{
		// Splits the mask into its single tile types once, for use in the description.
		this.tileTypes = EnumUtils.ToMaskList<ERogueLikeTileType>(tileTypeMask);
	}

	public override bool isBuff
	{
		get
		{
			return this.value <= 0f;
		}
	}

	public List<ERogueLikeTileType> tileTypes { get; private set; }

	/// <summary>
	/// On a match, adds the truncated change to the delta set by the base call. A non-matching tile
	/// returns false with a delta of 0.
	/// </summary>
	public override bool Affected(ERogueLikeTileType tileTypeMask, out int sinmeterDelta)
	{
		bool affected = base.Affected(tileTypeMask, out sinmeterDelta);
		if (!affected)
		{
			return false;
		}
		sinmeterDelta += (int)this.value;
		return true;
	}

	/// <summary>
	/// The locale entry gets two format arguments: the colorized change and the list of tile names.
	/// </summary>
	public override string ToLocalizedString(string localeKey, string hexcode)
	{
		string tileTypesText = SinmeterChangeByUseTileTypeGlobalBuffModifier.ToLocalizedString(this.tileTypes);
		return LocaleResources.GetStringByName(localeKey, new object[]
		{
			this.modifierString.Colorize(hexcode),
			tileTypesText
		});
	}

	/// <summary>
	/// Joins tile names as "A, B and C": commas go after every entry except the last two, and the
	/// localized "and" goes between the last two. For two items this gives "A and B"; one item is
	/// returned alone, and an empty or null list gives an empty string.
	/// </summary>
	private static string ToLocalizedString(List<ERogueLikeTileType> list)
	{
		SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Length = 0;
		if (list == null || list.Count == 0)
		{
			return string.Empty;
		}
		if (list.Count == 1)
		{
			return list[0].ToLocalizedString();
		}
		for (int i = 0; i < list.Count; i++)
		{
			SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(list[i].ToLocalizedString());
			if (i < list.Count - 2)
			{
				SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(',');
				SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(' ');
			}
			else if (i != list.Count - 1)
			{
				SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(' ');
				SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(LocaleResources.GetStringByName("Glossary/And"));
				SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.Append(' ');
			}
		}
		return SinmeterChangeByUseTileTypeGlobalBuffModifier.sb.ToString();
	}

	private static readonly StringBuilder sb = new StringBuilder();
}
