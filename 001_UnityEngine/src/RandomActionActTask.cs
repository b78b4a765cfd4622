/*
 * Wraps several actions and, on each run, executes one of them chosen at random, returning that
 * action's result mask.
 */
using System.Collections.Generic;

public class RandomActionActTask : AbstractActTask
{
    public List<IActTask> tasks { get; private set; }

    public RandomActionActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        // Entries that ActTasks.Create cannot build are dropped, so the pool can be smaller than
        // the configured list. An empty pool makes Run return an empty mask.
        tasks = new List<IActTask>();
        for (int i = 0; i < element.randomAction_actions.Length; ++i)
        {
            var task = ActTasks.Create(owner, element.randomAction_actions[i]);
            if (task != null)
            {
                tasks.Add(task);
            }
        }
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        ELoadInfoMask mask = 0;
        if (tasks.Count > 0)
        {
            var task = tasks.Random();
            if (task != null)
            {
                mask |= task.Run(targets);
            }
        }
        return mask;
    }
}
