/*
 * Makes the owning character blink for a fixed 0.15 seconds and finishes at once, without waiting
 * for the blink to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkActionTask : AbstractActionTask
{
    private const float BLINK_DURATION = 0.15f;

    public BlinkActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        this.owner.Blink(BLINK_DURATION);
        yield break;
    }
}
