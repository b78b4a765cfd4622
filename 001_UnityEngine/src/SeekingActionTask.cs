/*
 * Runs the sub-action tasks built from the element's seeking actions in order. Before each one, it
 * turns the owner toward the target placeholder. After all of them finish, it calls Flip with no
 * argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SeekingActionTask : AbstractActionTask
{
    public List<IActionTask> tasks { get; private set; }


    public SeekingActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        tasks = new List<IActionTask>();
        for (int i = 0; i < element.seeking_actions.Length; i++)
        {
            IActionTask actionTask = ActionScheme.Create(owner, element.seeking_actions[i]);
            if (actionTask != null)
            {
                tasks.Add(actionTask);
            }
            else
            {
                logger.Error("actionTask is null for element=" + (element.seeking_actions[i] != null ? element.seeking_actions[i].type.ToString() : "null"));
            }
        }
    }


    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target,
                                    List<ECharacterPlaceholderType> availableTargets)
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            // The target position is read again on every pass, so the facing follows any move made
            // by an earlier task.
            Vector3 pos = target.placeholder.characterPosition;
            // Passes true when the owner is to the right of the target; for example, owner x 5 and
            // target x 2 gives Flip(true).
            owner.Flip(owner.transform.position.x > pos.x);
            yield return tasks[i].Run(initiator, target, availableTargets);
        }

        owner.Flip();
    }
}
