/*
 * Base for action tasks that play one named animation on the owning character. It caches the
 * animation's length and the animation events built from the element's event list, timed against
 * that length.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractPlayOnceAndWaitAnimationActionTask : AbstractActionTask
{
    public AbstractPlayOnceAndWaitAnimationActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        this.animationName = element.poawa_animationName;
        // The length is queried once here, and the events filled below are timed against this
        // value.
        this.animationLength = owner.GetAnimationLength(this.animationName);
        this.animationEvents = new List<AnimationEvent>();
        AnimationEvent.Fill(owner, element.poawa_animationEvents, this.animationLength, this.animationEvents);
    }

    public string animationName { get; private set; }
    public float animationLength { get; private set; }
    public List<AnimationEvent> animationEvents { get; private set; }
}
