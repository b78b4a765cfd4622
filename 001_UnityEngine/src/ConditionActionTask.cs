/*
 * Runs a list of child tasks only when every configured condition holds for one chosen character.
 * Run finds that character from targetPosition, checks the conditions in order through
 * CheckCondition, and stops at the first failure. CheckValue compares health or rage against an
 * absolute or percentage threshold. CheckDamagerExist looks up the recorded first or last damager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionActionTask : AbstractActionTask
{
    public ConditionActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        this.targetPosition = element.condition_targetPosition;

        // Conditions are copied as given, null entries included, and Run skips those nulls instead
        // of failing on them.
        this.conditions = new List<ConditionElement>();
        for (var i = 0; i < element.condition_elements.Length; i++)
        {
            var condition = element.condition_elements[i];
            this.conditions.Add(condition);
        }

        this.tasks = new List<IActionTask>();
        for (var i = 0; i < element.condition_actions.Length; i++)
        {
            var actionTask = ActionScheme.Create(owner, element.condition_actions[i]);
            if (actionTask == null)
                this.logger.Error("actionTask is null for element=" + (element.condition_actions[i] != null ? element.condition_actions[i].type.ToString() : "null"));
            else
                this.tasks.Add(actionTask);
        }
    }

    public EActionTaskTargetPosition targetPosition { get; private set; }
    public List<ConditionElement> conditions { get; private set; }
    public List<IActionTask> tasks { get; private set; }

    public override System.Collections.IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // When no character is found at that position, nothing runs.
        var character = this.GetCharacterByTargetPosition(this.targetPosition, initiator, target);
        if (character == null)
            yield break;

        // Conditions combine as AND, so an empty list lets the tasks always run.
        for (var i = 0; i < this.conditions.Count; i++)
        {
            var condition = this.conditions[i];
            if (condition == null)
                continue;

            var result = ConditionActionTask.CheckCondition(condition, character);
            if (result == false)
                yield break;
        }

        for (var i = 0; i < this.tasks.Count; i++)
        {
            yield return this.tasks[i].Run(initiator, target, availableTargets);
        }
    }

    /// <summary>
    /// Used by the static helpers, which have no instance logger.
    /// </summary>
    private static readonly Log4Unity staticLogger = Log4Unity.GetLogger<ConditionActionTask>();

    private static bool CheckCondition(ConditionElement condition, Character character)
    {
        if (condition == null)
            return false;

        switch (condition.conditionType)
        {
            case EActionConditionType.RANDOM_CHANCE:
                return Randomx.Random100(condition.randomChance_chance100);
            case EActionConditionType.HP:
                return ConditionActionTask.CheckValue(character.curHealth, 0, character.maxHealth, condition.hprage_value, condition.hprage_valueType, condition.hprage_condition);
            case EActionConditionType.RAGE:
                return ConditionActionTask.CheckValue(character.curRage, 0, character.maxRage, condition.hprage_value, condition.hprage_valueType, condition.hprage_condition);
            case EActionConditionType.FIRST_DAMAGER_ID_EXIST:
                return ConditionActionTask.CheckDamagerExist(character, false);
            case EActionConditionType.LAST_DAMAGER_ID_EXIST:
                return ConditionActionTask.CheckDamagerExist(character, true);
            // An unknown condition type counts as a failure, which blocks the tasks.
            default: return false;
        }
    }

    private static bool CheckValue(int cur, int min, int max, int value, EValueType valueType, EConditionType conditionType)
    {
        int realValue;
        switch (valueType)
        {
            case EValueType.ABSOLUTE:
                realValue = value;
                break;
            case EValueType.PERCENT:
                var relativeValue = value * 0.01f;
                // Percent thresholds are scaled between min and max and rounded up. With max 101
                // and value 50, realValue is 0 + ceil(50.5) = 51, so BELOW passes for 50 or less
                // and NOT_BELOW for 51 or more. Both callers here pass 0 as min.
                realValue = min + Mathf.CeilToInt((max - min) * relativeValue);
                break;
            default:
                // An unsupported value type is logged and treated as a failed check.
                staticLogger.Error("CheckValue: unknown "  + TypeOf<EValueType>.Name + " " + valueType);
                return false;
        }

        switch (conditionType)
        {
            case EConditionType.EQUALS:
                return cur == realValue;
            case EConditionType.BELOW:
                return cur < realValue;
            case EConditionType.NOT_BELOW:
                return cur >= realValue;
            case EConditionType.ABOVE:
                return cur > realValue;
            case EConditionType.NOT_ABOVE:
                return cur <= realValue;
            default:
                staticLogger.Error("CheckValue: unknown " + TypeOf<EConditionType>.Name + " " + conditionType);
                return false;
        }
    }

    private static bool CheckDamagerExist(Character character, bool lookingForLastDamager)
    {
        if (character == null)
            return false;

        // Base id and level are both read from the same end, first or last. The check passes only
        // when GameDictionaries resolves them to a character entity.
        var damagerId = lookingForLastDamager ? character.lastDamagerBaseId : character.firstDamagerBaseId;
        var damagerLevel = lookingForLastDamager ? character.lastDamagerLevel : character.firstDamagerLevel;
        var damagerEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(damagerId, damagerLevel);
        return damagerEntity != null;
    }
}
