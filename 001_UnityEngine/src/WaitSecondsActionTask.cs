/*
 * Pauses the action sequence for the configured seconds with WaitForSeconds, which counts scaled
 * time, so a time scale of 0.5 doubles the real wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaitSecondsActionTask : AbstractActionTask
{
    public float duration { get; private set; }

    public WaitSecondsActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        duration = element.waitSeconds_duration;
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        yield return new WaitForSeconds(duration);
    }
}
