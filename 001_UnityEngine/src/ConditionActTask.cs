/*
 * Runs nested act tasks only on targets that pass every condition, and combines the tasks' masks.
 * Out of battle, only random chance and health conditions can be checked. Any other type fails the
 * target and logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionActTask : AbstractActTask
{
    public List<ConditionElement> conditions { get; private set; }
    public ActTasks tasks { get; private set; }

    public ConditionActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        conditions = new List<ConditionElement>(element.condition_elements);
        tasks = ActTasks.Create(owner, element.condition_actions);
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        ELoadInfoMask mask = 0;
        for (int i = 0; i < targets.Length; ++i)
        {
            // Null targets are skipped, but dead ones are still checked.
            if (targets[i] != null && CheckConditions(targets[i]))
            {
                mask |= tasks.Run(targets[i]);
            }
        }
        return mask;
    }

    private bool CheckConditions(CharacterInfo target)
    {
        for (int i = 0; i < conditions.Count; ++i)
        {
            var condition = conditions[i];
            switch (condition.conditionType)
            {
                case EActionConditionType.RANDOM_CHANCE:
                    // The chance is rolled anew for each target, so targets of one run may get
                    // different results.
                    if (!Randomx.Random100(condition.randomChance_chance100))
                    {
                        return false;
                    }
                    break;
                case EActionConditionType.HP:
                    if (!CheckValue(target.curHealth, target.maxHealth, condition))
                    {
                        return false;
                    }
                    break;
                default:
                    logger.Error("CheckConditions: " + condition.conditionType + " can't be checked out of battle");
                    return false;
            }
        }
        return true;
    }

    private static bool CheckValue(int cur, int max, ConditionElement condition)
    {
        // A percent value is taken of the maximum and rounded up. Example: max 45 and 50 percent
        // give ceil(22.5) = 23, so BELOW passes at 22 health and fails at 23.
        int value = condition.hprage_valueType == EValueType.PERCENT ? Mathf.CeilToInt(max * condition.hprage_value * 0.01f) : condition.hprage_value;
        switch (condition.hprage_condition)
        {
            case EConditionType.EQUALS: return cur == value;
            case EConditionType.BELOW: return cur < value;
            case EConditionType.NOT_BELOW: return cur >= value;
            case EConditionType.ABOVE: return cur > value;
            case EConditionType.NOT_ABOVE: return cur <= value;
        }
        // A comparison type not listed fails the check.
        return false;
    }
}
