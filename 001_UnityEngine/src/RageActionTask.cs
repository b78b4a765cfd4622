/*
 * Changes the rage of the character at the configured target position. The amount comes from the
 * related-parameter base class using the element's rage settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RageActionTask : AbstractRelatedParamActionTask
{
    public RageActionTask(ActionElement element, Character owner)
               : base(element.type, owner, element.rage_rage, element.rage_addRageType, element.rage_addAbsoluteRage, element.rage_addRelativeRage)
    {
        targetPosition = element.rage_targetPosition;
    }

    public EActionTaskTargetPosition targetPosition { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        ECharacterPlaceholderType targetPlaceholderType = GetPlaceholderTypeByTargetPosition(targetPosition, initiator, target);

        Character targetCharacter = BattleController.GetCharacterByType(targetPlaceholderType);
        if (targetCharacter != null)
        {
            // Unlike HealActionTask, the value is not clamped, so a negative result goes to
            // ChangeRage unchanged. A missing target is skipped.
            int value = GetRelatedParamValue();
            targetCharacter.ChangeRage(value);
        }

        yield break;
    }
}
