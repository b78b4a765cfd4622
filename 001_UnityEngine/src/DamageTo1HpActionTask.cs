/*
 * Brings a target character down toward 1 health. The target is found from the configured
 * position, and damage equal to its current health minus one is requested through
 * DamageHelper.Damage. The mask that comes back decides what happens: total resist, evade, or
 * applied damage with an optional block reaction. Afterwards a surviving target other than the
 * owner runs its "defend" or "damaged" scheme, and a dead target runs its death scheme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageTo1HpActionTask : AbstractActionTask
{
    public DamageTo1HpActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        targetPosition = element.damageTo1Hp_targetPosition;

        // A new list is filled from the element, so adding to or removing from this task's list
        // does not change the element's list.
        damageEffects = new List<DamageEffectElement>();
        damageEffects.AddRange(element.damageTo1Hp_damageEffects);
    }

    public EActionTaskTargetPosition targetPosition { get; private set; }
    public List<DamageEffectElement> damageEffects { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        ECharacterPlaceholderType targetPlaceholderType = GetPlaceholderTypeByTargetPosition(targetPosition, initiator, target);

        Character targetCharacter = BattleController.GetCharacterByType(targetPlaceholderType);
        if (targetCharacter != null)
        {
            // Requested damage is current health minus one, clamped at zero: 40 health asks for
            // 39, while 1 or 0 health asks for 0. The amount actually applied below is
            // damageInfo.damage, not this value.
            int damage = Mathf.Max(0, targetCharacter.curHealth - 1);
            DamageInfo damageInfo = DamageHelper.Damage(owner, targetCharacter, damage, ECharacterWeakness.PHYSICAL, false);

            // Total resist is checked before evade, so only its reaction plays when both are
            // flagged. Neither branch changes health, removes sleep or plays damage effects.
            if (damageInfo.damageFactorMask.Has(EDamageFactor.TOTAL_RESIST))
            {
                targetCharacter.OnDamageFactor(EDamageFactor.TOTAL_RESIST);
            }
            else if (damageInfo.damageFactorMask.Has(EDamageFactor.EVADE))
            {
                targetCharacter.OnDamageFactor(EDamageFactor.EVADE);
            }
            else
            {
                // если цель была усыплена - удаляем спячку
                if (targetCharacter.HasPassiveEffect(EPassiveEffectType.SLEEP))
                {
                    targetCharacter.RemovePassiveEffect(EPassiveEffectType.SLEEP);
                }

                // A block still lets the hit through: the block reaction plays and ChangeHealth
                // below runs as well.
                if (damageInfo.damageFactorMask.Has(EDamageFactor.BLOCK))
                {
                    targetCharacter.OnDamageFactor(EDamageFactor.BLOCK);
                }

                // Health is lowered by negating the damage, and the resist, weakness, mask and
                // owner are passed along.
                targetCharacter.ChangeHealth(-1 * damageInfo.damage, damageInfo.resist, damageInfo.damageWeakness, damageInfo.damageFactorMask, owner);

                // Only a gamer hitting an enemy adds to total damage, and only an enemy hitting a
                // gamer adds the resisted amount to total resist.
                if (owner.isGamer && targetCharacter.isEnemy)
                {
                    BattleController.Counters.Increase(EBattleCounterType.TOTAL_DAMAGE, damageInfo.damage);
                }

                if (owner.isEnemy && targetCharacter.isGamer)
                {
                    BattleController.Counters.Increase(EBattleCounterType.TOTAL_DAMAGE_RESIST, damageInfo.resist);
                }

                // The damage effects are awaited before any reaction scheme starts.
                yield return DamageHelper.DamageEffect(initiator, new ActionTaskTarget(targetCharacter), damageInfo, damageEffects);
            }

            // This runs after every branch, so a resisted or evaded hit still reaches the reaction
            // schemes.
            if (targetCharacter.isAlive)
            {
                // A character that damaged itself runs no reaction scheme.
                if (owner != targetCharacter)
                {
                    // "defend" is used only when Has(EVADE, BLOCK) holds and the scheme exists;
                    // otherwise "damaged" runs. The target's placeholder is passed as both
                    // initiator and target.
                    if (damageInfo.damageFactorMask.Has(EDamageFactor.EVADE, EDamageFactor.BLOCK) && targetCharacter.ContainsScheme("defend"))
                    {
                        targetCharacter.RunScheme("defend", targetPlaceholderType, targetPlaceholderType, availableTargets, null);
                    }
                    else
                    {
                        targetCharacter.RunScheme("damaged", targetPlaceholderType, targetPlaceholderType, availableTargets, null);
                    }
                }
            }
            else
            {
                targetCharacter.RunDeathSchemeIfNeed();
            }
        }
    }
}
