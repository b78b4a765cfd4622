/*
 * Applies a list of buffs from the owner to one target character, one after another, then plays a
 * sound. Each buff lasts one round longer when the target has not yet passed the current round or
 * is faster than the owner.
 */
using System.Collections.Generic;

public class BuffActionTask : AbstractActionTask
{
    public EActionTaskTargetPosition targetPosition { get; private set; }
    public int soundId { get; private set; }
    public List<BuffElement> elements = new List<BuffElement>();

    public BuffActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        this.targetPosition = element.buff_targetPosition;
        for (var i = 0; i < element.buff_buffs.Length; i++)
            this.elements.Add(element.buff_buffs[i]);
        this.soundId = element.buff_soundId;
    }

    public override System.Collections.IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        var targetPlaceholderType = this.GetPlaceholderTypeByTargetPosition(this.targetPosition, initiator, target);
        var targetCharacter = BattleController.GetCharacterByType(targetPlaceholderType);
        if (targetCharacter != null)
        {
            for (var i = 0; i < this.elements.Count; i++)
            {
                var element = this.elements[i];
                var buffDuration = element.duration;

                var round = BattleController.Team.round;
                // When there is no current round, this condition is false.
                var needDurationByRoundPass = round != null && !round.IsPassed(targetCharacter);
                
                float ownerSpeed;
                float targetSpeed;
                // Both speed reads must succeed, so a missing speed on either side gives no
                // extension. Example: owner speed 5, target speed 8, duration 2 becomes 3.
                var needDurationBySpeed = this.owner.GetParamValue(ECharacterParam.SPEED, out ownerSpeed) &&
                                          targetCharacter.GetParamValue(ECharacterParam.SPEED, out targetSpeed) &&
                                          ownerSpeed < targetSpeed;

                // The extension is at most one round, even when both conditions hold.
                if (needDurationByRoundPass || needDurationBySpeed)
                    buffDuration++;

                var buffInfo = new BuffInfo(element.passiveEffects, buffDuration);
                var buff = new Buff(this.owner, targetCharacter, buffInfo);
                // Each activation is awaited before the next buff is built.
                yield return targetCharacter.buffManager.Activate(buff);
            }

            // The sound plays once after all buffs, and only when a target character was found.
            GlobalSoundController.PlaySound(this.soundId);
        }

        yield break;
    }
}
