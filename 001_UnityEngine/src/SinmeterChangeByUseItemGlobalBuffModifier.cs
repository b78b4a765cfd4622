/// <summary>
/// A use-item global buff modifier: when the base check accepts the item type, it adds its value,
/// truncated toward zero (−2.7 adds −2), to the sinmeter delta. It counts as a buff when its value
/// is zero or negative.
/// </summary>
public class SinmeterChangeByUseItemGlobalBuffModifier : AbstractUseItemGlobalBuffModifier
{
	public SinmeterChangeByUseItemGlobalBuffModifier(GlobalBuffModifierElement element, EUsableItemType usableType) : base(element, usableType)
	{
	}

	public override bool isBuff
	{
		get { return this.value <= 0f; }
	}

	public override bool Affected(EUsableItemType usableType, out int sinmeterDelta)
	{
		if (!base.Affected(usableType, out sinmeterDelta))
		{
			return false;
		}
		sinmeterDelta += (int)this.value;
		return true;
	}

	public override string ToLocalizedString(string localeKey, string hexcode)
	{
		return LocaleResources.GetStringByName(localeKey, new object[] { this.modifierString.Colorize(hexcode), this.usableType.ToString().ToLowerInvariant() });
	}
}
