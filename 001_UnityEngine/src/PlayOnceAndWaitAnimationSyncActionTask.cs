using System.Collections;
using System.Collections.Generic;

// Plays an animation once; its events run in order, each waited for, then the rest of the animation is waited.
public class PlayOnceAndWaitAnimationSyncActionTask : AbstractPlayOnceAndWaitAnimationActionTask
{
	public PlayOnceAndWaitAnimationSyncActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		if (!owner.PlayAnimation(animationName))
		{
			logger.Error("animationName=" + animationName + " not found on " + owner.name);
			yield break;
		}
		yield return PlayOnceAndWaitAnimationAsyncActionTask.RunEvents(null, animationEvents, animationLength, initiator, target, availableTargets);
	}
}
