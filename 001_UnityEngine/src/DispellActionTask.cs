/*
 * Gives the base passive-effect removal task six effect types (poison, flame, blindness, two
 * curses and sleep) and a target position read from the element's dispell field.
 */
using UnityEngine;

public class DispellActionTask : AbstractRemovePassiveEffectActionTask
{
    /// <summary>
    /// The array is static and shared by every instance and is returned by reference, so changing
    /// its contents affects all dispel tasks.
    /// </summary>
    public static readonly EPassiveEffectType[] TARGET_PASSIVE_EFFECTS = new[] { EPassiveEffectType.POISON, EPassiveEffectType.FLAME, EPassiveEffectType.BLINDNESS, EPassiveEffectType.CURSE_HP, EPassiveEffectType.CURSE_RAGE, EPassiveEffectType.SLEEP };

    private EActionTaskTargetPosition _targetPosition;

    public DispellActionTask(ActionElement element, Character owner)
               : base(element, owner)
    {
        _targetPosition = element.dispell_targetPosition;
    }

    public override EPassiveEffectType[] targetPassiveEffects
    {
        get { return TARGET_PASSIVE_EFFECTS; }
    }

    public override EActionTaskTargetPosition targetPosition
    {
        get { return _targetPosition; }
    }
}
