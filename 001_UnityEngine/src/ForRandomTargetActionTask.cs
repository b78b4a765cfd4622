/*
 * Chooses one placeholder from availableTargets with Randomx and yields every task's Run against
 * it, in list order. The passed-in target is ignored.
 */
using System.Collections;
using System.Collections.Generic;

// Runs its tasks on one target picked at random among the available ones.
public class ForRandomTargetActionTask : AbstractForTargetsActionTask
{
	public ForRandomTargetActionTask(ActionElement element, Character owner) : base(element, owner)
	{
	}

	public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
	{
		// With a null or empty list no task runs at all.
		if (availableTargets == null || availableTargets.Count == 0)
		{
			yield break;
		}
		// The target is drawn once, so every task in the list acts on the same placeholder.
		var random = new ActionTaskTarget(availableTargets[Randomx.Range(0, availableTargets.Count)]);
		for (int i = 0; i < tasks.Count; i++)
		{
			yield return tasks[i].Run(initiator, random, availableTargets);
		}
	}
}
