/*
 * Turns animation event elements into timed groups of action tasks. Fill converts each element's
 * fractional wait time into a delay measured from the previous event. The constructor builds each
 * element's tasks through ActionScheme.Create, logging and skipping any that come back null. Run
 * yields the tasks' coroutines one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationEvent
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<AnimationEvent>();

    public float delay { get; private set; }

    public List<IActionTask> tasks { get; private set; }

    public AnimationEvent(Character owner, float delay, AnimationEventElement element)
    {
        this.delay = delay;
        tasks = new List<IActionTask>();
        for (int i = 0; i < element.actions.Length; i++)
        {
            IActionTask actionTask = ActionScheme.Create(owner, element.actions[i]);
            if (actionTask != null)
            {
                tasks.Add(actionTask);
            }
            else
            {
                logger.Error("actionTask is null for element=" + (element.actions[i] != null ? element.actions[i].type.ToString() : "null"));
            }
        }
    }

    public IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            // Yielding the nested enumerator lets the caller drive each task to its end before the
            // next task starts.
            yield return tasks[i].Run(initiator, target, availableTargets);
        }
    }

    public static void Fill(Character owner, AnimationEventElement[] elements, float time, List<AnimationEvent> result)
    {
        if (elements == null ||
            elements.Length == 0)
        {
            return;
        }

        float count = 0.0f;
        for (int i = 0; i < elements.Length; i++)
        {
            AnimationEventElement element = elements[i];
            // count holds the sum of earlier delays, so each delay is the gap since the previous
            // event; for example, time 2 with wait fractions 0.25 and 0.75 gives delays 0.5 then
            // 1.0.
            float delay = time * Mathf.Clamp01(element.waitTime01) - count;
            result.Add(new AnimationEvent(owner, delay, element));
            count += delay;
        }
    }
}
