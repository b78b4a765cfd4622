/*
 * Wraps a set of child actions built from the element and runs one of them each time it is
 * executed. The constructor builds each child through ActionScheme.Create. It logs and drops any
 * child that fails to build, so randomTasks holds only usable tasks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomActionActionTask : AbstractActionTask
{
    public RandomActionActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        randomTasks = new List<IActionTask>();

        for (int i = 0; i < element.randomAction_actions.Length; i++)
        {
            var actionTask = ActionScheme.Create(owner, element.randomAction_actions[i]);

            if (actionTask == null)
            {
                // The element itself may be null, so the message falls back to "null" rather than
                // reading its type.
                logger.Error("actionTask is null for element=" + (element.randomAction_actions[i] != null ? element.randomAction_actions[i].type.ToString() : "null"));
            }
            else
            {
                randomTasks.Add(actionTask);
            }
        }
    }

    public List<IActionTask> randomTasks { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // If every child failed to build, the list is empty and running does nothing.
        if(randomTasks.Count == 0)
        {
            yield break;
        }

        // With a single task, no random draw is made.
        if(randomTasks.Count == 1)
        {
            yield return randomTasks[0].Run(initiator, target, availableTargets);
        }
        else
        {
            var random = randomTasks[Randomx.Range(0, randomTasks.Count)];
            yield return random.Run(initiator, target, availableTargets);
        }
    }
}
