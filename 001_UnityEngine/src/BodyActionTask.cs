/*
 * Groups the child action tasks built from an ActionElement and runs them in order as one task.
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyActionTask : AbstractActionTask
{
    public BodyActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        // When ActionScheme.Create returns null, the entry is logged and skipped, and the rest
        // keep their array order.
        this.tasks = new List<IActionTask>();
        for (var i = 0; i < element.body_actions.Length; i++)
        {
            var actionTask = ActionScheme.Create(owner, element.body_actions[i]);
            if (actionTask != null)
                this.tasks.Add(actionTask);
            else
                this.logger.Error("actionTask is null for element=" + (element.body_actions[i] != null ? element.body_actions[i].type.ToString() : "null"));
        }
    }

    public List<IActionTask> tasks { get; private set; }

    public override System.Collections.IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // Each child's enumerator is yielded in turn, so under Unity's coroutine runner one child
        // finishes before the next begins.
        for (var i = 0; i < this.tasks.Count; i++)
        {
            yield return this.tasks[i].Run(initiator, target, availableTargets);
        }
    }
}
