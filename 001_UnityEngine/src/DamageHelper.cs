/*
 * Resolves a single hit into final damage plus a set of flags. Also computes raw damage and stat
 * values from modifier tables, and applies on-hit effects such as lifesteal or chained action
 * schemes. Damage runs a fixed pipeline: evasion roll, strength and weakness scaling, total-resist
 * check, armor percentage, critical doubling, block roll, then a floor of one. The Defence and
 * Blocking steps return the amount removed and any flags through ref parameters. As a side effect,
 * each strength or weakness that a hit triggers is recorded in the current gamer's bestiary, which
 * is the data BestiaryHelper reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DamageHelper
{
    /// <summary>Функция для расчёта полученного повреждения.</summary>
    /// <param name="attacker">Атакующий.</param>
    /// <param name="victim">Получатель.</param>
    /// <param name="damage">Урон до расчётов.</param>
    /// <param name="damageWeakness">Тип повреждения.</param>
    /// <returns>Информация об атаке.</returns>
    public static DamageInfo Damage(ICharacter attacker, ICharacter victim, int damage, ECharacterWeakness damageWeakness, bool useCritical)
    {
        // resistDamage collects only what armor removes. An evaded or totally resisted hit leaves
        // it at zero.
        int absorbDamage = 0;
        int resistDamage = 0;
        EDamageFactor factor = 0;

        float victimEvasion;
        // EVASION is the chance passed to Random100. A blinded attacker adds the configured
        // blindness value, clamped at zero so a negative setting cannot lower evasion.
        victim.GetParamValue(ECharacterParam.EVASION, out victimEvasion);

        if (attacker.HasPassiveEffect(EPassiveEffectType.BLINDNESS))
        {
            victimEvasion += Mathf.Max(0, BuiltinSettingsController.GameplayPassiveEffectBlindnessEvasionValue);
        }

        bool isEvaded = Randomx.Random100(victimEvasion);
        // An evaded hit returns damage 0 with only the EVADE flag; none of the later steps run.
        if (isEvaded)
        {
            factor |= EDamageFactor.EVADE;
        }
        else
        {
            // Strength and weakness multipliers are applied one after the other, each rounded up,
            // and both can hit the same attack. Example: 10 damage times 0.5 gives 5, then times
            // 1.5 gives ceil(7.5) = 8.
            absorbDamage = damage;
            float strengthValue;
            var strengths = victim.GetStrengthsValue(damageWeakness, out strengthValue);
            if (strengths)
            {
                absorbDamage = Mathf.CeilToInt(absorbDamage * strengthValue);
                factor |= EDamageFactor.STRENGTHS;
                GamerController.gamer.bestiaryInfo.AddKnownStrength(victim.baseId, damageWeakness);
            }

            float weaknessValue;
            var weaknesses = victim.GetWeaknessValue(damageWeakness, out weaknessValue);
            if (weaknesses)
            {
                absorbDamage = Mathf.CeilToInt(absorbDamage * weaknessValue);
                factor |= EDamageFactor.WEAKNESS;
                GamerController.gamer.bestiaryInfo.AddKnownWeakness(victim.baseId, damageWeakness);
            }

            bool isTotalResist = false;
            // Magic damage types are stopped by the magic total-resist effect; every other type is
            // stopped by the physical one.
            if (damageWeakness.IsMagic())
            {
                isTotalResist = victim.HasPassiveEffect(EPassiveEffectType.TOTAL_MAGIC_RESIST);
            }
            else
            {
                isTotalResist = victim.HasPassiveEffect(EPassiveEffectType.TOTAL_PHYSICS_RESIST);
            }

            // With total resist, only the TOTAL_RESIST flag is added. Armor, critical, block and
            // the minimum of one are all skipped, and absorbDamage keeps its scaled value.
            if (isTotalResist)
            {
                factor |= EDamageFactor.TOTAL_RESIST;
            }
            else
            {
                float victimDefenceMult;
                victim.GetParamValue(ECharacterParam.ARMOR, out victimDefenceMult);

                // ARMOR acts as a percent reduction. Example: 8 damage with armor 25 gives floor(8
                // * 75 / 100) = 6 and adds 2 to resistDamage.
                absorbDamage = DamageHelper.Defence(absorbDamage, isTotalResist, victimDefenceMult, ref resistDamage);

                if (useCritical)
                {
                    bool isCritical = false;

                    // Any ALWAYS_CRITICAL_DAMAGE effect whose requirements hold for this attacker
                    // and victim forces a critical. The CRITICAL_CHANCE roll is made only when
                    // none qualifies.
                    if (!isCritical && attacker.HasPassiveEffect(EPassiveEffectType.ALWAYS_CRITICAL_DAMAGE))
                    {
                        var passiveEffects = new List<IPassiveEffect>();

                        attacker.GetPassiveEffect(EPassiveEffectType.ALWAYS_CRITICAL_DAMAGE, passiveEffects);

                        for (int i = 0; i < passiveEffects.Count; ++i)
                        {
                            var passiveEffect = passiveEffects[i];
                            if (passiveEffect is AlwaysCriticalDamagePassiveEffect)
                            {
                                var alwaysCriticalDamagePassiveEffect = passiveEffect as AlwaysCriticalDamagePassiveEffect;
                                if (alwaysCriticalDamagePassiveEffect.CheckRequirements(attacker, victim))
                                {
                                    isCritical = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!isCritical)
                    {
                        float attackerCriticalChance;
                        attacker.GetParamValue(ECharacterParam.CRITICAL_CHANCE, out attackerCriticalChance);

                        isCritical = Randomx.Random100(attackerCriticalChance);
                    }

                    if (isCritical)
                    {
                        factor |= EDamageFactor.CRITICAL;
                    }
                }

                // Doubling comes after armor, so armor reduces the undoubled value. Without
                // useCritical the flag is never set and this step does nothing.
                if (factor.Has(EDamageFactor.CRITICAL))
                {
                    absorbDamage = Mathf.CeilToInt(absorbDamage * 2);
                }

                float victimBlockChance;
                victim.GetParamValue(ECharacterParam.BLOCK_CHANCE, out victimBlockChance);

                float victimBlockPercent;
                victim.GetParamValue(ECharacterParam.BLOCK_PERCENT, out victimBlockPercent);

                // Blocking cuts the already doubled value. The clamp that follows gives at least 1
                // damage to any hit that was neither evaded nor totally resisted, even at armor
                // 100.
                absorbDamage = DamageHelper.Blocking(absorbDamage, victimBlockChance, victimBlockPercent, ref factor);

                if (absorbDamage < 1)
                {
                    absorbDamage = 1;
                }
            }
        }

        return new DamageInfo(absorbDamage, resistDamage, damageWeakness, factor);
    }

    /// <summary>
    /// Lowers damage by defenceMult percent, rounding down, and adds the removed amount to resist.
    /// A zero or negative defence changes nothing, totalResist removes everything, and resist never
    /// decreases because only positive deltas are added.
    /// </summary>
    private static int Defence(int damage, bool totalResist, float defenceMult, ref int resist)
    {
        var before = damage;

        if (totalResist)
        {
            damage = 0;
        }
        else if (defenceMult > 0)
        {
            damage = Mathf.FloorToInt(damage * (100.0f - defenceMult) / 100.0f);
        }

        var delta = before - damage;
        if (delta > 0)
        {
            resist += delta;
        }

        return damage;
    }

    /// <summary>
    /// Subtracts armor as a flat amount, never going below 1, and adds the difference to resist.
    /// Example: 10 damage and armor 4 give 6 (resist +4); armor 15 gives 1 (resist +9).
    /// </summary>
    private static int Resist(int damage, float armor, ref int resist)
    {
        var before = damage;

        if (armor > 0)
        {
            damage -= (int)armor;
            if (damage < 1)
            {
                damage = 1;
            }
        }

        var delta = before - damage;
        if (delta > 0)
        {
            resist += delta;
        }

        return damage;
    }

    /// <summary>
    /// A block needs damage above 1, a successful roll and a positive chance. It then removes
    /// blockingPercent percent, rounding down, and sets BLOCK. Example: 12 damage blocked at 40
    /// percent gives floor(12 * 60 / 100) = 7.
    /// </summary>
    private static int Blocking(int damage, float blockingChance, float blockingPercent, ref EDamageFactor damageFactorMask)
    {
        if (damage > 1 && Randomx.Random100(blockingChance) == true && blockingChance > 0)
        {
            damage = Mathf.FloorToInt(damage * (100.0f - blockingPercent) / 100.0f);
            damageFactorMask |= EDamageFactor.BLOCK;
        }

        return damage;
    }

    /// <summary>Рассчитывает дополнительный урон.</summary>
    /// <param name="damageWeakness">Тип урона.</param>
    /// <param name="relatedParams">Дополнительные параметры.</param>
    /// <param name="addAbsoluteValue">Дополнительный абсолютный урон.</param>
    /// <param name="parameters">Параметры, использующиеся в расчете.</param>
    /// <returns>Дополнительный урон.</returns>
    public static int CalculateRelatedDamage(ECharacterWeakness damageWeakness, CharacterParamFloat[] relatedParams, int addAbsoluteValue, Dictionary<ECharacterParam, ModifierFloat> parameters)
    {
        // Because the type is ABSOLUTE, addAbsoluteValue is the flat part and the relative
        // parameter passed with it is not used.
        int result = CalculateRelatedParamValue(relatedParams, EValueType.ABSOLUTE, addAbsoluteValue, DamageActionTask.DAMAGE_RELATIVE_TYPE, parameters);

        if (damageWeakness.IsMagic())
        {
            if (parameters.ContainsKey(ECharacterParam.MAGIC_DAMAGE_MULTIPLIER))
            {
                // The multiplier is applied before the flat bonus, so the bonus is never scaled.
                // Missing keys leave the value unchanged.
                result = parameters[ECharacterParam.MAGIC_DAMAGE_MULTIPLIER].FormulaMultiply(result);
            }

            if (parameters.ContainsKey(ECharacterParam.MAGIC_DAMAGE_ADD_BONUS))
            {
                result += parameters[ECharacterParam.MAGIC_DAMAGE_ADD_BONUS].intValue;
            }
        }
        else
        {
            if (parameters.ContainsKey(ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER))
            {
                result = parameters[ECharacterParam.PHYSICS_DAMAGE_MULTIPLIER].FormulaMultiply(result);
            }
            if (parameters.ContainsKey(ECharacterParam.PHYSICS_DAMAGE_ADD_BONUS))
            {
                result += parameters[ECharacterParam.PHYSICS_DAMAGE_ADD_BONUS].intValue;
            }
        }

        return result;
    }

    public static int CalculateRelatedParamValue(CharacterParamFloat[] relatedParams,
        EValueType addValueType,
        int addAbsoluteValue,
        CharacterParamFloat addRelativeValue,
        Dictionary<ECharacterParam, ModifierFloat> parameters)
    {
        int result = 0;

        // Each related parameter present in the table adds its integer value times its factor,
        // rounded up per parameter; missing ones add nothing. Example: 10 with factor 1.5 and 7
        // with factor 0.3 add 15 + 3 = 18.
        for (int i = 0; i < relatedParams.Length; ++i)
        {
            if (parameters.ContainsKey(relatedParams[i].MultiplierType))
            {
                result += Mathf.CeilToInt(parameters[relatedParams[i].MultiplierType].intValue * relatedParams[i].MultiplierValue);
            }
        }

        int add = 0;
        // ABSOLUTE adds the given number, PERCENT adds a rounded-up share of another parameter,
        // and any other value type adds nothing.
        switch (addValueType)
        {
            case EValueType.ABSOLUTE:
                {
                    add = addAbsoluteValue;
                }
                break;
            case EValueType.PERCENT:
                {
                    if (parameters.ContainsKey(addRelativeValue.MultiplierType))
                    {
                        add = Mathf.CeilToInt(parameters[addRelativeValue.MultiplierType].intValue * addRelativeValue.MultiplierValue);
                    }
                }
                break;
        }

        return result + add;
    }

    /// <summary>
    /// Coroutine that applies a hit's on-hit effects in list order. It stops at once if either side
    /// has no character or the list is empty. It skips null elements and elements whose source
    /// filter rejects the victim.
    /// </summary>
    public static IEnumerator DamageEffect(ActionTaskTarget initiator,
                                            ActionTaskTarget victim,
                                            DamageInfo damageInfo,
                                            List<DamageEffectElement> elements)
    {
        if (initiator.character == null || victim.character == null)
        {
            yield break;
        }

        if (elements == null || elements.Count == 0)
        {
            yield break;
        }

        for (int i = 0; i < elements.Count; ++i)
        {
            var element = elements[i];
            if (element == null)
            {
                continue;
            }

            var checkSource = CheckDamageEffectSource(element.source, victim.character);
            if (!checkSource)
            {
                continue;
            }

            switch (element.type)
            {
                case EDamageEffect.LIFESTEAL:
                    {
                        // Passes a rounded-up share of the final damage to the initiator's
                        // ChangeHealth. Example: 0.2 of 13 gives 3. A zero-damage hit such as an
                        // evade gives 0.
                        var lifesteal = Mathf.CeilToInt(damageInfo.damage * element.value);

                        initiator.character.ChangeHealth(lifesteal, 0, ECharacterWeakness.BLOOD, EDamageFactor.NONE, initiator.character);
                    }
                    break;
                case EDamageEffect.RUN_ACTION_SCHEME:
                    {
                        // The chained scheme can target only the victim's slot, and its name gets
                        // the current tick count appended. Yielding its Run means later elements
                        // are processed only after this enumerator resumes.
                        var availableTargets = new List<ECharacterPlaceholderType>() { victim.position };
                        var scheme = ActionScheme.Create(initiator.character, "damage_effect_" + DateTime.Now.Ticks, element.runActionScheme_elements);
                        yield return scheme.Run(initiator, victim, availableTargets, null);
                    }
                    break;
            }
        }
        yield break;
    }

    /// <summary>
    /// NONE matches every victim. MONSTER and RACE look up the victim's base id or race id in the
    /// listed ids. Any other source type never matches.
    /// </summary>
    private static bool CheckDamageEffectSource(SourceElement source, ICharacter victim)
    {
        switch (source.SourceType)
        {
            case ESourceType.NONE: return true;
            case ESourceType.MONSTER: return source.SourceIds.Contains(victim.baseId);
            case ESourceType.RACE: return source.SourceIds.Contains(victim.raceId);
            default: return false;
        }
    }
}

/// <summary>
/// Result of Damage: the final amount, the part armor removed, the damage type, and the flags such
/// as EVADE, CRITICAL or BLOCK set along the way.
/// </summary>
public struct DamageInfo
{
    public int damage;
    public int resist;
    public ECharacterWeakness damageWeakness;
    public EDamageFactor damageFactorMask;

    public DamageInfo(int damage, int resist, ECharacterWeakness damageWeakness, EDamageFactor damageFactorMask)
    {
        this.damage = damage;
        this.resist = resist;
        this.damageWeakness = damageWeakness;
        this.damageFactorMask = damageFactorMask;
    }
}
