/*
 * Runs one sub-task per Run call and cycles through the tasks built from the element's series
 * actions. The index field persists between calls to pick the next one.
 */
using System.Collections;
using System.Collections.Generic;

public class SeriesActionActionTask : AbstractActionTask
{
    public List<IActionTask> tasks { get; private set; }

    public int index { get; private set; }


    public SeriesActionActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        tasks = new List<IActionTask>();
        for (int i = 0; i < element.seriesAction_actions.Length; i++)
        {
            IActionTask actionTask = ActionScheme.Create(owner, element.seriesAction_actions[i]);
            if (actionTask == null)
            {
                logger.Error("actionTask is null for element=" + (element.seriesAction_actions[i] != null ? element.seriesAction_actions[i].type.ToString() : "null"));
                continue;
            }
            tasks.Add(actionTask);
        }
    }


    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        if (tasks.Count == 0)
        {
            yield break;
        }

        // With a single task, that task runs on every call and the index is never used.
        if (tasks.Count == 1)
        {
            yield return tasks[0].Run(initiator, target, availableTargets);
            yield break;
        }

        // The index starts at 0 and wraps, so with three tasks successive calls run tasks 0, 1, 2,
        // 0.
        if (index > -1 && index < tasks.Count)
        {
            IActionTask next = tasks[index];
            // The index is advanced before the task runs, so the next call already points at the
            // following task.
            index++;
            if (index >= tasks.Count)
            {
                index = 0;
            }
            yield return next.Run(initiator, target, availableTargets);
            yield break;
        }
    }
}
