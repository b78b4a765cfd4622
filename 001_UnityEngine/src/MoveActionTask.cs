/*
 * Moves the owner's transform between two resolved positions, plays a sound, and waits until the
 * move coroutine finishes. The start position comes from the constructor caller, while the end
 * position, speed and sound come from the element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveActionTask : AbstractActionTask
{
    public MoveActionTask(ActionElement element, Character owner, EActionTaskTargetPosition fromPosition)
               : base(element.type, owner)
    {
        this.valueType = element.move_valueType;
        this.value = element.move_value;
        this.fromPosition = fromPosition;
        this.toPosition = element.move_toPosition;

        soundId = element.move_soundId;
    }

    public EActionTaskTargetPosition fromPosition { get; private set; }
    public EActionTaskTargetPosition toPosition { get; private set; }
    public EMoveActionTaskValueType valueType { get; private set; }
    public float value { get; private set; }
    public int soundId { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // Both endpoints are resolved when Run is called, from the initiator and target passed in,
        // not at construction.
        Vector3 from = GetPositionByTargetPosition(fromPosition, initiator, target);
        Vector3 to = GetPositionByTargetPosition(toPosition, initiator, target);

        // The sound starts before the move and is not awaited.
        GlobalSoundController.PlaySound(soundId);

        // valueType and value together form the SpeedInfo, so value is interpreted according to
        // valueType.
        yield return Enumerators.Move(owner.transform, new Enumerators.SpeedInfo(valueType, value), from, to);
    }
}
