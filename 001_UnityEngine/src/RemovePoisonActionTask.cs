/*
 * Gives the base passive-effect removal task poison as its only effect type and a target position
 * read from the element's removePoison field.
 */
using UnityEngine;

public class RemovePoisonActionTask : AbstractRemovePassiveEffectActionTask
{
    /// <summary>
    /// The array is static and shared by every instance, and getters return this same array.
    /// </summary>
    public static readonly EPassiveEffectType[] TARGET_PASSIVE_EFFECTS = new[] { EPassiveEffectType.POISON };

    private EActionTaskTargetPosition _targetPosition;

    public RemovePoisonActionTask(ActionElement element, Character owner)
               : base(element, owner)
    {
        _targetPosition = element.removePoison_targetPosition;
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
