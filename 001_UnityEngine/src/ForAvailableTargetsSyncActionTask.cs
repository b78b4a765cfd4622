/*
 * Walks a copy of availableTargets and, for each placeholder, yields every task's Run in list
 * order. Each nested coroutine ends before the next one starts, so the work is strictly
 * sequential: every task on the first target, then every task on the second, and so on.
 */
using System.Collections;
using System.Collections.Generic;

// Runs its tasks on each available target in turn.
public class ForAvailableTargetsSyncActionTask : AbstractForTargetsActionTask
{
	public ForAvailableTargetsSyncActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		// The copy fixes which targets are visited, while the tasks still receive the original
		// list.
		var targets = new List<ECharacterPlaceholderType>(availableTargets);
		for (int i = 0; i < targets.Count; i++)
		{
			// The passed-in target is not used; each placeholder in turn becomes the target.
			var current = new ActionTaskTarget(targets[i]);
			for (int j = 0; j < tasks.Count; j++)
			{
				yield return tasks[j].Run(initiator, current, availableTargets);
			}
		}
	}
}
