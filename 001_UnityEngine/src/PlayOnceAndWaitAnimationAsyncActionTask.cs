using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Plays an animation once; its events start at their moments without holding the animation, and all are waited for.
public class PlayOnceAndWaitAnimationAsyncActionTask : AbstractPlayOnceAndWaitAnimationActionTask
{
	public PlayOnceAndWaitAnimationAsyncActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		if (!owner.PlayAnimation(animationName))
		{
			logger.Error("animationName=" + animationName + " not found on " + owner.name);
			yield break;
		}
		yield return RunEvents(owner, animationEvents, animationLength, initiator, target, availableTargets);
	}

	// Runs the events at their delays within a clip of the given length: in parallel on runner if given, else one after another.
	public static IEnumerator RunEvents(MonoBehaviour runner, List<AnimationEvent> events, float length, ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		var parallel = runner != null ? new WaitForParallelCoroutines(runner) : null;
		float elapsed = 0f;
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].delay > 0f)
			{
				yield return new WaitForSeconds(events[i].delay);
				elapsed += events[i].delay;
			}
			if (parallel != null)
			{
				parallel.AddParallel(events[i].Run(initiator, target, availableTargets));
			}
			else
			{
				yield return events[i].Run(initiator, target, availableTargets);
			}
		}
		if (length > elapsed)
		{
			yield return new WaitForSeconds(length - elapsed);
		}
		if (parallel != null)
		{
			yield return parallel;
		}
	}
}
