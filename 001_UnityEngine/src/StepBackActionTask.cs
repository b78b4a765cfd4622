/*
 * Makes the owner step back by an offset and return, with one duration for each leg, and completes
 * in the same frame while StepBack carries out the movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StepBackActionTask : AbstractActionTask
{
    public float offset { get; private set; }

    public float stepDuration { get; private set; }

    public float backDuration { get; private set; }


    public StepBackActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        offset = element.stepback_offset;

        stepDuration = element.stepback_stepDuration;

        backDuration = element.stepback_backDuration;
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        owner.StepBack(offset, stepDuration, backDuration);
        yield break;
    }
}
