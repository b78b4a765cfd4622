/*
 * Swaps the initiator into the target's slot. If a character stands in that slot, it moves to the
 * initiator's slot, and both moves run in parallel. Each move uses an action scheme taken from
 * built-in settings, or places the character directly when no scheme entity is found. Both
 * characters are detached from their placeholders before moving and reattached to the swapped
 * slots afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RegroupCharacterActionTask : AbstractActionTask
{
    public RegroupCharacterActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        int schemeEntityId = BuiltinSettingsController.BattleAbilityRegroupCharacterActionSchemeId;
        ActionSchemeEntity schemeEntity = GameDictionaries.GetEntityById<int, ActionSchemeEntity>(schemeEntityId);

        CoroutineWrappers wrappers = new CoroutineWrappers();

        ActionTaskTarget firstFrom = new ActionTaskTarget(initiator);
        // The destination carries only the target's position and placeholder, with no character.
        ActionTaskTarget firstTo = new ActionTaskTarget(target.position, null, target.placeholder);
        wrappers.Add(MoveAndAttach(schemeEntity, firstFrom, firstTo, availableTargets));

        // For an empty target slot only the initiator moves.
        if (target.character != null)
        {
            ActionTaskTarget secondFrom = new ActionTaskTarget(target);
            ActionTaskTarget secondTo = new ActionTaskTarget(initiator.position, null, initiator.placeholder);
            wrappers.Add(MoveAndAttach(schemeEntity, secondFrom, secondTo, availableTargets));
        }

        // Both characters are detached before the moves start; target.character is passed here
        // even when the slot was empty.
        BattleController.RemoveCharacterPlaceholder(initiator.character);
        BattleController.RemoveCharacterPlaceholder(target.character);

        // Both moves are handed to one parallel executor, and the yield holds the task until its
        // coroutine ends; the executor is disposed afterwards.
        ParallelGroupCoroutineExecutor executor = new ParallelGroupCoroutineExecutor();
        yield return executor.Execute(owner, wrappers);
        executor.Dispose();

        // Slots are reassigned crosswise: the initiator takes the target's former slot and the
        // target character takes the initiator's.
        BattleController.AddCharacterPlaceholder(initiator.character, target.placeholder);
        BattleController.AddCharacterPlaceholder(target.character, initiator.placeholder);
    }

    private IEnumerator MoveAndAttach(ActionSchemeEntity schemeEntity, ActionTaskTarget from, ActionTaskTarget to, List<ECharacterPlaceholderType> availableTargets)
    {
        // The scheme is created for the moving character, so each character runs its own instance.
        var actionScheme = schemeEntity != null ? ActionScheme.Create(from.character, schemeEntity) : null;
        if (actionScheme != null)
        {
            yield return actionScheme.Run(from, to, availableTargets);
        }
        else
        {
            // Without a scheme, the character is placed directly at the slot's character position
            // with no movement over time.
            from.character.transform.position = to.placeholder.characterPosition;
        }
    }
}
