/*
 * Holds the action sequence until the owner's current animation ends or restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaitAnimationActionTask : AbstractActionTask
{
    public WaitAnimationActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
    }
    
    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        float lastNormalizedTime = float.MinValue;
        while (true)
        {
            float curNormalizedTime = owner.GetCurrentAnimationNormalizedTime();
            // Stops at a normalized time of 0, or when the time drops below the previous frame's
            // value, as when a looping clip wraps from 0.98 to 0.02.
            if (curNormalizedTime == 0 || curNormalizedTime < lastNormalizedTime)
            {
                break;
            }
            lastNormalizedTime = curNormalizedTime;
            yield return null;
        }
    }
}
