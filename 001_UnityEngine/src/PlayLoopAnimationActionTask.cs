/*
 * Starts a named animation on the owner and finishes immediately without waiting for it. A failed
 * start only logs an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayLoopAnimationActionTask : AbstractActionTask
{
    public PlayLoopAnimationActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        animationName = element.pla_animationName;
    }

    public string animationName { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // The coroutine hands control back right away instead of holding the sequence for the
        // animation.
        bool res = owner.PlayAnimation(animationName);
        if(!res)
        {
            logger.Error("animationName=" + animationName + " not found" + (owner != null ? " on " + owner.name : string.Empty));
        }

        yield break;
    }
}
