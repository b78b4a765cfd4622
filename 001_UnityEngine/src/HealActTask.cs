/*
 * Heals each living target by either a fixed amount or a share of a character parameter, always as
 * HOLY, and reports party data as changed. Dead and null targets are skipped.
 */
using UnityEngine;

public class HealActTask : AbstractActTask
{
    public ActionElement element { get; private set; }

    public HealActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        this.element = element;
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        for (int i = 0; i < targets.Length; ++i)
        {
            var target = targets[i];
            if (target != null && target.isAlive)
            {
                switch (element.heal_addHealType)
                {
                    case EValueType.ABSOLUTE:
                    {
                        target.ChangeHealth(element.heal_addAbsoluteHeal, ECharacterWeakness.HOLY, 0);
                    }
                    break;
                    case EValueType.PERCENT:
                    {
                        // The percent base comes from static data for the target's base id and
                        // level, using the configured parameter rather than the target's current
                        // values. Example: 0.25 of 120 heals 30, rounded up.
                        var maxHealth = GameDictionaries.GetCharacterParamByCharacterEntityId(target.baseId, target.level, element.heal_addRelativeHeal.MultiplierType);
                        var magnitude = Mathf.CeilToInt(element.heal_addRelativeHeal.MultiplierValue * maxHealth);
                        target.ChangeHealth(magnitude, ECharacterWeakness.HOLY, 0);
                    }
                    break;
                }
            }
        }

        // PARTY is returned even when no target was healed.
        return ELoadInfoMask.PARTY;
    }
}
