/*
 * Asks the owner character to destroy itself, then ends the coroutine at once without waiting a
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyActionTask : AbstractActionTask
{
    public DestroyActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        owner.DestroySelf();

        yield break;
    }
}
