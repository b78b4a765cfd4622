/*
 * Runs every task, in list order, against each available placeholder. Each placeholder gets its
 * own coroutine from RunTasks. When there is an owner, all these coroutines go into one
 * WaitForParallelCoroutines on that owner, which is yielded once after the loop; without an owner
 * they are yielded one after another. The passed-in target is not used.
 */
using System.Collections;
using System.Collections.Generic;

// Runs its tasks on all available targets at once (on the owner) and waits for them all.
public class ForAvailableTargetsAsyncActionTask : AbstractForTargetsActionTask
{
	public ForAvailableTargetsAsyncActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		var wait = owner != null ? new WaitForParallelCoroutines(owner) : null;
		// The loop walks a copy of the list, while each task still receives the original
		// availableTargets.
		var targets = new List<ECharacterPlaceholderType>(availableTargets);
		for (int i = 0; i < targets.Count; i++)
		{
			var tasksForTarget = RunTasks(initiator, new ActionTaskTarget(targets[i]), availableTargets);
			// Without an owner there is no parallel wait, so each target's tasks run to the end
			// before the next target starts.
			if (wait != null)
			{
				wait.AddParallel(tasksForTarget);
			}
			else
			{
				yield return tasksForTarget;
			}
		}
		if (wait != null)
		{
			yield return wait;
		}
	}

	/// <summary>
	/// This is a lazy iterator: no task starts until the wait or the yield above iterates it.
	/// </summary>
	private IEnumerator RunTasks(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		for (int i = 0; i < tasks.Count; i++)
		{
			yield return tasks[i].Run(initiator, target, availableTargets);
		}
	}
}
