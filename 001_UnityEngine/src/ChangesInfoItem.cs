/*
 * Shows one floating text popup for a game event. Awake clears the label and schedules the
 * object's own destruction after the animation clip's length, or after 1 second if no clip is set.
 * SetupItem places the popup over the info's target and picks a branch from the runtime type of
 * the data payload. Each branch builds a localized string and wraps it with the Size and Colorize
 * extensions. Damage adds a second line of strength, weakness and critical tags, built in
 * ToLocalizedText. Payload types with no branch show a fixed marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ChangesInfoItem : AbstractUIItem
{
	[Serializable]
	public struct WeaknessColor
	{
		[SerializeField]
		public ECharacterWeakness weakness;

		[SerializeField]
		public Color color;
	}

	[Serializable]
	public struct PassiveEffectColor
	{
		[SerializeField]
		public EPassiveEffectType passiveEffectType;

		[SerializeField]
		public Color color;
	}

    /// <summary>
    /// All instances share this builder. ToLocalizedText clears it at the start of each call and
    /// copies the result out with ToString.
    /// </summary>
    private static StringBuilder sb = new StringBuilder();

    [SerializeField]
    private Color actionColor;

    [SerializeField]
    private Color questColor;

    [SerializeField]
    private Color sinmeterColor;

    [SerializeField]
    private Color itemColor;

    [SerializeField]
    private Color healColor;

    [SerializeField]
    private Color paramColor;

    [SerializeField]
    private Color criticalColor;

    [SerializeField]
    private Color spiritColor;

    [SerializeField]
    private Color weaknessColor;

    [SerializeField]
    private List<PassiveEffectColor> passiveEffectColors;

    [SerializeField]
    private GameObject commonGroup;

    [SerializeField]
    private Text commonLabel;

    [SerializeField]
    private AnimationClip animationClip;

    /// <summary>
    /// smallFontSize is used by most branches, normalFontSize by the health line, and
    /// specialFontSize by the damage tags.
    /// </summary>
    [SerializeField]
    private int smallFontSize = 38;

    [SerializeField]
    private int normalFontSize = 51;

    [SerializeField]
    private int specialFontSize = 68;

    public Canvas canvas { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		if (commonLabel != null)
		{
			commonLabel.text = string.Empty;
		}
		// The lifetime follows the clip length, so the popup is destroyed once its animation has
		// had time to play.
		float lifetime = ((animationClip != null) ? animationClip.length : 1f);
		RuntimeController.Delay(new WaitForSeconds(lifetime), DestroySelf);
	}

	public void SetupItem(Canvas canvas, ChangesInfo changesInfo)
	{
		// Without a target the popup is not moved and keeps its current position.
		if (changesInfo.target != null)
		{
			ScreenHelper.SetUIPosition(rectTransform, canvas, changesInfo.target.transformForChangesInfo, changesInfo.offset);
		}
		IChangesInfoData data = changesInfo.data;
		if (data is DamageAndHealChangesInfoData)
		{
			DamageAndHealChangesInfoData dathcid = data as DamageAndHealChangesInfoData;
			// The "n0" format uses group separators and no decimals in the current culture, so a
			// delta of -1234 becomes "-1,234" followed by the localized health name.
			string text = dathcid.delta.ToString("n0") + " " + ECharacterParam.HEALTH.ToLocalizedString();
			// A negative delta is shown as damage. A zero delta counts as damage only when resist
			// is positive. Anything else falls through to the heal line, so a delta of 25 shows as
			// "+25" plus the health name in healColor.
			if (dathcid.delta < 0f || (dathcid.delta == 0f && dathcid.resist > 0f))
			{
				// Short info puts the damage weakness name, upper-cased and in angle brackets, on
				// the same line as the number.
				if (dathcid.isShortInfo)
				{
					text = text + " <" + dathcid.damageWeakness.ToLocalizedString(true).ToUpperInvariant() + ">";
				}
				Color characterWeaknessColorByWeakness = GameDictionaries.GetCharacterWeaknessColorByWeakness(dathcid.damageWeakness);
				// The return skips the heal formatting below.
				commonLabel.text = ToLocalizedText(text, dathcid.damageFactorMask, characterWeaknessColorByWeakness, normalFontSize, specialFontSize, weaknessColor, criticalColor);
				return;
			}
			commonLabel.text = ("+" + text).Size(normalFontSize).Colorize(healColor);
		}
		else if (data is CharacterParamChangesInfoData)
		{
			CharacterParamChangesInfoData cpcid = data as CharacterParamChangesInfoData;
			string text = string.Empty;
			switch (cpcid.param)
			{
			case ECharacterParam.RAGE:
			{
				string rageText = string.Empty;
				// A negative delta already carries its minus sign and a zero delta gives empty
				// text. A positive delta gets a "+" and uses the default ToString instead of "n0",
				// so 2.5 shows as "+2.5".
				if (cpcid.delta < 0f)
				{
					rageText = cpcid.delta.ToString("n0") + " " + ECharacterParam.RAGE.ToLocalizedString();
				}
				else if (cpcid.delta == 0f)
				{
					rageText = string.Empty;
				}
				else if (cpcid.delta > 0f)
				{
					rageText = "+" + cpcid.delta + " " + ECharacterParam.RAGE.ToLocalizedString();
				}
				text = rageText.ToUpperInvariant().Colorize(spiritColor);
				break;
			}
			default:
			{
				// GetParamString chooses the sign handling. For example, a delta of 3 gives "+3"
				// plus the param name, and a delta of 0 gives an empty string.
				string paramString = GetParamString(commonLabel, cpcid.delta, cpcid.delta.ToString("n0") + " " + cpcid.param.ToLocalizedString(), string.Empty);
				text = paramString.ToUpperInvariant().Colorize(paramColor);
				break;
			}
			}
			commonLabel.text = text.Size(smallFontSize);
		}
		else if (data is ActionChangesInfoData)
		{
			ActionChangesInfoData acid = data as ActionChangesInfoData;
			string text = string.Empty;
			// Any type without a case leaves the text empty, so only size markup is shown.
			switch (acid.type)
			{
			case ActionChangesInfoData.EActionChangesInfoDataType.EVADE:
				text = LocaleResources.GetStringByName("Glossary/Evade").ToUpperInvariant().Colorize(actionColor);
				break;
			case ActionChangesInfoData.EActionChangesInfoDataType.BLOCK:
				text = LocaleResources.GetStringByName("Glossary/Blocking").ToUpperInvariant().Colorize(actionColor);
				break;
			case ActionChangesInfoData.EActionChangesInfoDataType.TOTAL_RESIST:
				text = LocaleResources.GetStringByName("Glossary/TotalResist").ToUpperInvariant().Colorize(actionColor);
				break;
			case ActionChangesInfoData.EActionChangesInfoDataType.BLEEDING:
				text = LocaleResources.GetStringByName("Glossary/Bleeding").ToUpperInvariant().Colorize(GameDictionaries.GetCharacterWeaknessColorByWeakness(ECharacterWeakness.BLOOD));
				break;
			}
			commonLabel.text = text.Size(smallFontSize);
		}
		else if (data is AbilityChangesInfoData)
		{
			AbilityChangesInfoData ac = data as AbilityChangesInfoData;
			string text = string.Empty;
			// Only USED shows the ability name. Other types produce an empty string that still
			// gets size and color markup.
			if (ac.type == AbilityChangesInfoData.EAbilityChangesInfoDataType.USED)
			{
				text = LocaleResources.GetStringByName(ac.entity.AbilityNameLocaleKey).ToUpperInvariant();
			}
			commonLabel.text = text.Size(smallFontSize).Colorize(actionColor);
		}
		else if (data is ItemChangesInfoData)
		{
			ItemChangesInfoData itemChangesInfoData = data as ItemChangesInfoData;
			string text = LocaleResources.GetStringByName(itemChangesInfoData.entity.NameLocaleKey);
			// ADDED_OR_REMOVED adds the formatted delta after the item name. USED shows the name
			// alone.
			switch (itemChangesInfoData.type)
			{
			case ItemChangesInfoData.EItemChangesInfoDataType.ADDED_OR_REMOVED:
				text += " " + itemChangesInfoData.delta.ToPrettyString();
				break;
			case ItemChangesInfoData.EItemChangesInfoDataType.USED:
				break;
			}
			commonLabel.text = text.ToUpperInvariant().Size(smallFontSize).Colorize(itemColor);
		}
		else if (data is PassiveEffectChangesInfoData)
		{
			PassiveEffectChangesInfoData passiveEffectChangesInfoData = data as PassiveEffectChangesInfoData;
			string text = passiveEffectChangesInfoData.passiveEffect.ToLocalizedNameString();
			// The color comes from the serialized per-effect list, falling back to actionColor.
			Color passiveEffectColor = GetPassiveEffectColor(passiveEffectChangesInfoData.passiveEffect);
			commonLabel.text = text.ToUpperInvariant().Size(smallFontSize).Colorize(passiveEffectColor);
		}
		else if (data is LocationQuestChangesInfoData)
		{
			LocationQuestChangesInfoData locationQuestChangesInfoData = data as LocationQuestChangesInfoData;
			string text = string.Empty;
			switch (locationQuestChangesInfoData.type)
			{
			case LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.ACCEPTED:
				text = LocaleResources.GetStringByName("Glossary/Quests/Accepted");
				break;
			case LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.CHANGED:
				text = LocaleResources.GetStringByName("Glossary/Quests/Changed");
				break;
			case LocationQuestChangesInfoData.ELocationQuestChangesInfoDataType.COMPLETED:
				text = LocaleResources.GetStringByName("Glossary/Quests/Completed");
				break;
			}
			commonLabel.text = text.ToUpperInvariant().Size(smallFontSize).Colorize(questColor);
		}
		else if (data is SinmeterChangesInfoData)
		{
			SinmeterChangesInfoData sinmeterChangesInfoData = data as SinmeterChangesInfoData;
			string text = sinmeterChangesInfoData.delta.ToPrettyString() + " " + LocaleResources.GetStringByName("Glossary/Common/ToSinmeter");
			commonLabel.text = text.ToUpperInvariant().Size(smallFontSize).Colorize(sinmeterColor);
		}
		else if (data is LocalizationTextChangesInfoData)
		{
			LocalizationTextChangesInfoData localizationTextChangesInfoData = data as LocalizationTextChangesInfoData;
			string text = LocaleResources.GetStringByName(localizationTextChangesInfoData.localeKey);
			commonLabel.text = text.ToUpperInvariant().Size(smallFontSize).Colorize(actionColor);
		}
		else
		{
			// Any other payload type, and also null data, shows this literal marker.
			commonLabel.text = "UNSUPPORTED_INFO";
		}
	}

	private Color GetPassiveEffectColor(EPassiveEffectType passiveEffectType)
	{
		// The list is searched in order, so the first entry for a type wins and later duplicates
		// are ignored.
		for (int i = 0; i < passiveEffectColors.Count; i++)
		{
			PassiveEffectColor passiveEffectColor = passiveEffectColors[i];
			if (passiveEffectColor.passiveEffectType == passiveEffectType)
			{
				return passiveEffectColor.color;
			}
		}
		return actionColor;
	}

	private static string GetParamString(Text label, float value, string notEquals0, string equals0)
	{
		// The sign is split three ways. The final empty return is reached only for NaN, which
		// fails every comparison.
		if (value < 0f)
		{
			return notEquals0;
		}
		if (value == 0f)
		{
			return equals0;
		}
		if (value > 0f)
		{
			return "+" + notEquals0;
		}
		return string.Empty;
	}

	private static string ToLocalizedText(string damageText, EDamageFactor damageFactor, Color damageColor, int damageFontSize, int specialFontSize, Color weaknessColor, Color criticalColor)
	{
        // Setting Length to zero clears the shared builder's content and keeps its capacity.
        sb.Length = 0;
        sb.Append(damageText.Size(damageFontSize).Colorize(damageColor));
        // The damage text is always followed by a newline, even when no tags are appended.
        sb.Append(Environment.NewLine);
        // Tags go on the second line in a fixed order (strengths, weakness, critical) with no
        // separators. For example, a mask with WEAKNESS and CRITICAL gives the weakness tag in
        // weaknessColor and then the critical tag, which ends with "!", in criticalColor.
        if (damageFactor.Has(EDamageFactor.STRENGTHS) || damageFactor.Has(EDamageFactor.WEAKNESS) || damageFactor.Has(EDamageFactor.CRITICAL))
        {
            if (damageFactor.Has(EDamageFactor.STRENGTHS))
            {
                sb.Append(("<" + LocaleResources.GetStringByName("Glossary/Strengths").ToUpperInvariant() + ">").Size(specialFontSize).Colorize(weaknessColor));
            }
            if (damageFactor.Has(EDamageFactor.WEAKNESS))
            {
                sb.Append(("<" + LocaleResources.GetStringByName("Glossary/Weakness").ToUpperInvariant() + ">").Size(specialFontSize).Colorize(weaknessColor));
            }
            if (damageFactor.Has(EDamageFactor.CRITICAL))
            {
                sb.Append(("<" + LocaleResources.GetStringByName("Glossary/Critical/Short").ToUpperInvariant() + "!>").Size(specialFontSize).Colorize(criticalColor));
            }
        }
        return sb.ToString();
	}
}
