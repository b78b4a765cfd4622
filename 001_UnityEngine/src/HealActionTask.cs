/*
 * Heals the character at the configured target position. The amount comes from the
 * related-parameter base class using the element's heal settings and is clamped to non-negative.
 * It counts toward total healing when a gamer heals a gamer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealActionTask : AbstractRelatedParamActionTask
{
    public HealActionTask(ActionElement element, Character owner)
               : base(element.type, owner, element.heal_heal, element.heal_addHealType, element.heal_addAbsoluteHeal, element.heal_addRelativeHeal)
    {
        targetPosition = element.heal_targetPosition;
    }

    public EActionTaskTargetPosition targetPosition { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        ECharacterPlaceholderType targetPlaceholderType = GetPlaceholderTypeByTargetPosition(targetPosition, initiator, target);

        Character targetCharacter = BattleController.GetCharacterByType(targetPlaceholderType);
        if (targetCharacter != null)
        {
            int damage = GetRelatedParamValue();
            // Negative computed values become zero so this task never lowers health; for example,
            // -5 is applied as 0.
            if (damage < 0)
            {
                damage = 0;
            }

            // Applied as a positive change with zero resist, HOLY weakness and a zero factor mask.
            targetCharacter.ChangeHealth(damage, 0, ECharacterWeakness.HOLY, 0, owner);

            if(owner.isGamer && targetCharacter.isGamer)
            {
                BattleController.Counters.Increase(EBattleCounterType.TOTAL_HEAL, damage);
            }
        }

        // A missing target is skipped silently, and the coroutine finishes in one step either way.
        yield break;
    }
}
