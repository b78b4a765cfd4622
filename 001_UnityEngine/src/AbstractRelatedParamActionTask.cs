/*
 * Builds values and readable formula text for actions whose amount depends on character
 * parameters. GetRelatedParamValue turns the stored related parameters and additive part into a
 * number using the owner's parameters. The two static methods render the same inputs as localized
 * text, and the damage variant also appends how far the dealer's damage parameters move the
 * result. Both static methods write into one shared StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class AbstractRelatedParamActionTask : AbstractActionTask
{
    /// <summary>
    /// Both formula methods use this builder and clear it first. A result is only valid once it has
    /// been turned into a string with ToString, since the next call overwrites the contents.
    /// </summary>
    private readonly static System.Text.StringBuilder sb = new System.Text.StringBuilder();

    public AbstractRelatedParamActionTask(EActionSchemeType type, Character owner,
        CharacterParamFloat[] relatedParams, EValueType addType, int addAbsoluteValue, CharacterParamFloat addRelativeValue)
        : base(type, owner)
    {
        this.relatedParams = relatedParams;
        this.addType = addType;
        this.addAbsoluteValue = addAbsoluteValue;
        this.addRelativeValue = addRelativeValue;
    }

    public CharacterParamFloat[] relatedParams { get; private set; }
    public EValueType addType { get; private set; }
    public int addAbsoluteValue { get; private set; }
    public CharacterParamFloat addRelativeValue { get; private set; }

    /// <summary>
    /// Delegates to DamageHelper with the owner's current parameters, so the value follows the
    /// owner's modifiers at call time. Subclasses may override it.
    /// </summary>
    protected virtual int GetRelatedParamValue()
    {
        return DamageHelper.CalculateRelatedParamValue(this.relatedParams, this.addType, this.addAbsoluteValue, this.addRelativeValue, this.owner.parameters);
    }

    public static string CalculateRelatedDamageFormula(ECharacterWeakness damageWeakness,
        CharacterParamFloat[] relatedParams, int addAbsoluteValue,
        Dictionary<ECharacterParam, ModifierFloat> parameters)
    {
        // The formula text is taken as a string before sb is cleared again below, and this order
        // keeps the related part intact.
        var relatedPart = AbstractRelatedParamActionTask.CalculateRelatedParamValueFormula(relatedParams, EValueType.ABSOLUTE, addAbsoluteValue, DamageActionTask.DAMAGE_RELATIVE_TYPE);
        var baseDamage = DamageHelper.CalculateRelatedParamValue(relatedParams, EValueType.ABSOLUTE, addAbsoluteValue, DamageActionTask.DAMAGE_RELATIVE_TYPE, parameters);
        var newDamage = baseDamage;

        // Magic or physical parameters are used depending on the weakness. The multiplier
        // parameter replaces the base value, then the additional parameter is added on top. Either
        // one may be absent, which skips that step.
        if (damageWeakness.IsMagic())
        {
            if (parameters.ContainsKey(ECharacterParam.MAGIC_DMG_DEALT))
                newDamage = parameters[ECharacterParam.MAGIC_DMG_DEALT].FormulaMultiply(baseDamage);

            if (parameters.ContainsKey(ECharacterParam.MAGIC_ADDITIONAL_DMG_DEALT))
                newDamage += parameters[ECharacterParam.MAGIC_ADDITIONAL_DMG_DEALT].intValue;
        }
        else
        {
            if (parameters.ContainsKey(ECharacterParam.PHYSICAL_DMG_DEALT))
                newDamage = parameters[ECharacterParam.PHYSICAL_DMG_DEALT].FormulaMultiply(baseDamage);

            if (parameters.ContainsKey(ECharacterParam.PHYSICAL_ADDITIONAL_DMG_DEALT))
                newDamage += parameters[ECharacterParam.PHYSICAL_ADDITIONAL_DMG_DEALT].intValue;
        }

        sb.Length = 0;
        sb.Colorize("#FFBB00FF", (System.Text.StringBuilder sb) =>
        {
            // Only the net change is shown, as ' + N' or ' - N' followed by the uppercased
            // localized bonus word. With base 100, a multiplier result of 120 and an additional 5,
            // newDamage is 125, so ' + 25 ' plus the word is written. A net change of 0 adds
            // nothing.
            var addValue = newDamage - baseDamage;
            if (addValue > 0)
            {
                sb.Append(' ');
                sb.Append('+');
                sb.Append(' ');
                sb.Append(addValue);
                sb.Append(' ');
                sb.Append(LocaleResources.GetStringByName("Glossary/Bonus").ToUpperInvariant());
            }
            else if (addValue < 0)
            {
                sb.Append(' ');
                sb.Append('-');
                sb.Append(' ');
                sb.Append(Mathf.Abs(addValue));
                sb.Append(' ');
                sb.Append(LocaleResources.GetStringByName("Glossary/Bonus").ToUpperInvariant());
            }
        });

        return relatedPart + sb.ToString();
    }

    public static string CalculateRelatedParamValueFormula(CharacterParamFloat[] relatedParams, EValueType addValueType, int addAbsoluteValue, CharacterParamFloat addRelativeValue)
    {
        sb.Length = 0;

        // Each related parameter prints as its multiplier times 100, a percent sign and the
        // localized parameter name, joined by ' + '. Multipliers 0.5 and 0.25 for names A and B
        // give '50% A + 25% B'.
        for (var i = 0; i < relatedParams.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(' ');
                sb.Append('+');
                sb.Append(' ');
            }

            sb.Append(relatedParams[i].MultiplierValue * 100);
            sb.Append('%');
            sb.Append(' ');

            sb.Append(relatedParams[i].MultiplierType.ToLocalizedString());
        }

        // The additive part uses only the field that matches addValueType, and a negative amount
        // is shown as ' - ' with its absolute value. The part is left out when it is zero or for
        // any other type. With no related params, the text starts with the separator.
        switch (addValueType)
        {
            case EValueType.ABSOLUTE:
                if (addAbsoluteValue > 0)
                {
                    sb.Append(' ');
                    sb.Append('+');
                    sb.Append(' ');
                    sb.Append(addAbsoluteValue);
                }
                else if (addAbsoluteValue < 0)
                {
                    sb.Append(' ');
                    sb.Append('-');
                    sb.Append(' ');
                    sb.Append(Mathf.Abs(addAbsoluteValue));
                }
                break;
            case EValueType.PERCENT:
                if (addRelativeValue.MultiplierValue > 0)
                {
                    sb.Append(' ');
                    sb.Append('+');
                    sb.Append(' ');
                    sb.Append(addRelativeValue.MultiplierValue * 100);
                    sb.Append('%');
                    sb.Append(' ');

                    sb.Append(addRelativeValue.MultiplierType.ToLocalizedString());
                }
                else if (addRelativeValue.MultiplierValue < 0)
                {
                    sb.Append(' ');
                    sb.Append('-');
                    sb.Append(' ');
                    sb.Append(Mathf.Abs(addRelativeValue.MultiplierValue * 100));
                    sb.Append('%');
                    sb.Append(' ');

                    sb.Append(addRelativeValue.MultiplierType.ToLocalizedString());
                }
                break;
        }

        return sb.ToString();
    }
}
