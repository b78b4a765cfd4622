/*
 * Builds a composite act task that takes one child action array from the element, chosen by its
 * scheme type, and turns each entry into a child task through ActTasks.Create once, at
 * construction. Run hands the same targets to every child in list order and merges their returned
 * masks with bitwise OR.
 */
using System;
using System.Collections.Generic;

public class EmptyActTask : AbstractActTask
{
    public List<IActTask> tasks { get; private set; }

    public EmptyActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        // Any scheme type not listed below throws here, so the task is never constructed for it.
        switch (element.type)
        {
            case EActionSchemeType._BODY_:
            {
                tasks = CreateTaskList(element.body_actions);
            }
            break;
            case EActionSchemeType.SEEKING:
            {
                tasks = CreateTaskList(element.seeking_actions);
            }
            break;
            // All three for-target types read the same forTargets_actions array.
            case EActionSchemeType.FOR_AVAILABLE_TARGETS_SYNC:
            case EActionSchemeType.FOR_AVAILABLE_TARGETS_ASYNC:
            case EActionSchemeType.FOR_RANDOM_TARGET:
            {
                tasks = CreateTaskList(element.forTargets_actions);
            }
            break;
            default:
            {
                throw new Exception("Unsupported type " + element.type);
            }
        }
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        // Starting from zero means an empty task list returns an empty mask.
        ELoadInfoMask mask = 0;
        for (int i = 0; i < tasks.Count; ++i)
        {
            mask |= tasks[i].Run(targets);
        }
        return mask;
    }

    private List<IActTask> CreateTaskList(ActionElement[] elements)
    {
        var result = new List<IActTask>();
        // A null elements array throws here.
        for (int i = 0; i < elements.Length; ++i)
        {
            var task = ActTasks.Create(owner, elements[i]);
            result.Add(task);
        }
        return result;
    }
}
