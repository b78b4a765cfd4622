/*
 * Strips passive effects from one battle character. Run resolves the subclass's target position to
 * a placeholder and looks up the character standing there. It then asks that character's buff
 * manager to remove each effect type the subclass lists.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class AbstractRemovePassiveEffectActionTask : AbstractActionTask
{
    public abstract EActionTaskTargetPosition targetPosition { get; }
    public abstract EPassiveEffectType[] targetPassiveEffects { get; }

    public AbstractRemovePassiveEffectActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        var targetPlaceholderType = this.GetPlaceholderTypeByTargetPosition(this.targetPosition, initiator, target);
        var targetCharacter = BattleController.GetCharacterByType(targetPlaceholderType);
        // When no character stands at that placeholder nothing is removed, but the coroutine still
        // yields once.
        if (targetCharacter != null)
        {
            for (var i = 0; i < this.targetPassiveEffects.Length; i++)
                targetCharacter.buffManager.RemoveWithEffect(this.targetPassiveEffects[i]);
        }

        yield return null;
    }
}
