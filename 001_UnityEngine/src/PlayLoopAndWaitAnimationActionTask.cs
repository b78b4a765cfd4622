/*
 * Starts a named animation on the owner and, if it is found, waits the configured length in
 * seconds before the task completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayLoopAndWaitAnimationActionTask : AbstractActionTask
{
    public PlayLoopAndWaitAnimationActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        animationName = element.plaaw_animationName;
        animationTime = element.plaaw_animationLength;
    }

    public string animationName { get; private set; }
    public float animationTime { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // The wait uses the configured length, not the clip's own length, so the two must be kept
        // in step by hand.
        bool res = owner.PlayAnimation(animationName);
        if (res)
        {
            yield return new WaitForSeconds(animationTime);
        }
        else
        {
            // A missing animation logs an error, and the task ends without waiting.
            logger.Error("animationName=" + animationName + " not found" + (owner != null ? " on " + owner.name : string.Empty));
        }
    }
}
