/*
 * Holds a chance value and a list of child actions built from the element. When run, it either
 * runs all of the children or none of them. Children that fail to build are logged and left out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomChanceActionTask : AbstractActionTask
{
    public RandomChanceActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        chance = element.randomChance_chance;

        tasks = new List<IActionTask>();

        for (int i = 0; i < element.randomChance_actions.Length; i++)
        {
            var actionTask = ActionScheme.Create(owner, element.randomChance_actions[i]);

            if (actionTask == null)
            {
                logger.Error("actionTask is null for element=" + (element.randomChance_actions[i] != null ? element.randomChance_actions[i].type.ToString() : "null"));
            }
            else
            {
                tasks.Add(actionTask);
            }
        }
    }

    public float chance { get; private set; }
    public List<IActionTask> tasks { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // A single roll decides for the whole group. On success, each task runs in list order, and
        // each finishes before the next one starts.
        if(Randomx.Random100(chance))
        {
            for(int i = 0; i < tasks.Count; i++)
            {
                yield return tasks[i].Run(initiator, target, availableTargets);
            }
        }
    }
}
