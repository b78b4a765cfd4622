/*
 * VFX task that waits the effect's full lifetime, since waitTime01 is 1. It keeps the element's
 * animation event entries, while its animation event list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractShowVFXAndWaitActionTask : AbstractShowVFXActionTask
{
    public AbstractShowVFXAndWaitActionTask(ActionElement element, Character owner)
        : base(element, owner)
    {
        this.animationEventElements = element.showVFXwaitAsync_animationEvents;
        this.animationEvents = new List<AnimationEvent>();
    }

    public override float waitTime01 { get { return 1f; } }

    public AnimationEventElement[] animationEventElements { get; private set; }
    public List<AnimationEvent> animationEvents { get; private set; }
}
