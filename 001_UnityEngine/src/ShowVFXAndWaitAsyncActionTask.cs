using System.Collections;
using System.Collections.Generic;

// Shows a VFX and waits for its whole life; its animation events start at their moments and are waited for too.
public class ShowVFXAndWaitAsyncActionTask : AbstractShowVFXAndWaitActionTask
{
	public ShowVFXAndWaitAsyncActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		var vfx = SpawnVFX(initiator, target);
		animationEvents.Clear();
		AnimationEvent.Fill(owner, animationEventElements, vfx.lifeTime * waitTime01, animationEvents);
		yield return PlayOnceAndWaitAnimationAsyncActionTask.RunEvents(owner, animationEvents, vfx.lifeTime * waitTime01, initiator, target, availableTargets);
	}
}
