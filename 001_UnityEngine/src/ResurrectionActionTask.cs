/*
 * Revives the character at the caster position with a share of its maximum health, rounding up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResurrectionActionTask : AbstractActionTask
{
    public float healthPercent { get; private set; }


    public ResurrectionActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        healthPercent = element.resurrection_healthPercent;
    }


    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        ECharacterPlaceholderType targetType =
            GetPlaceholderTypeByTargetPosition(EActionTaskTargetPosition.CASTER, initiator, target);
        Character replaced = BattleController.GetCharacterByType(targetType);
        if (replaced != null)
        {
            // healthPercent is used as a fraction: 0.25 of 130 maximum health gives 32.5, which
            // rounds up to 33.
            replaced.Resurrection(Mathf.CeilToInt(replaced.maxHealth * healthPercent));
        }
        yield break;
    }
}
