/*
 * Runs its child tasks only when a random roll against the element's chance succeeds, merging
 * their masks with bitwise OR, and otherwise returns an empty mask. Children are built once in the
 * constructor from randomChance_actions.
 */
using System.Collections.Generic;

public class RandomChanceActTask : AbstractActTask
{
    public float chance { get; private set; }
    public List<IActTask> tasks { get; private set; }

    public RandomChanceActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        chance = element.randomChance_chance;

        tasks = new List<IActTask>();
        for (int i = 0; i < element.randomChance_actions.Length; ++i)
        {
            var task = ActTasks.Create(owner, element.randomChance_actions[i]);
            // A null result from Create is logged and left out, so tasks holds only non-null
            // children.
            if (task != null)
            {
                tasks.Add(task);
            }
            else
            {
                // The log names the entry's type, or "null" when the entry itself is null.
                logger.Error("actTask is null for element=" + (element.randomChance_actions[i] != null ? element.randomChance_actions[i].type.ToString() : "null"));
            }
        }
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        ELoadInfoMask mask = 0;
        // When the roll fails, no child runs and the mask stays zero.
        if (Randomx.Random100(chance))
        {
            for (int i = 0; i < tasks.Count; ++i)
            {
                mask |= tasks[i].Run(targets);
            }
        }
        return mask;
    }
}
