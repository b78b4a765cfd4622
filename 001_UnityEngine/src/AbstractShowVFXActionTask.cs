/*
 * Spawns a visual effect for an action and can wait on it afterwards. Run calls SpawnVFX, which
 * picks a world position from either a fixed placeholder or the target position relative to
 * initiator and target, and can swap in a named socket's position. SpawnVFX then looks up the
 * effect entity by id and shows it through the battle VFX controller. Subclasses supply
 * waitTime01, the fraction of the effect's lifetime to wait. The GetVFXCustomFlip overloads turn a
 * use flag into a nullable flip, where null means no override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractShowVFXActionTask : AbstractActionTask
{
    public AbstractShowVFXActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        this.vfxId = element.showVFX_vfxId;
        this.targetPosition = element.showVFX_targetPosition;
        this.useCustomPosition = element.showVFX_useCustomPosition;
        this.customPlaceholderType = element.showVFX_customPlaceholderType;
        this.useCustomSocket = element.showVFX_useCustomSocket;
        this.customSocket = element.showVFX_customSocket;
        this.useFlipFromPosition = element.showVFX_useFlipFromPosition;
        this.flipFromPosition = element.showVFX_flipFromPosition;
    }

    public int vfxId { get; private set; }
    public EActionTaskTargetPosition targetPosition { get; private set; }
    public bool useCustomPosition { get; private set; }
    public ECharacterPlaceholderType customPlaceholderType { get; private set; }
    public bool useCustomSocket { get; private set; }
    public string customSocket { get; private set; }
    public bool useFlipFromPosition { get; private set; }
    public EActionTaskTargetPosition flipFromPosition { get; private set; }

    /// <summary>
    /// Fraction of the spawned effect's lifetime that Run waits; zero or less ends Run right after
    /// spawning.
    /// </summary>
    public abstract float waitTime01 { get; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        var vfx = this.SpawnVFX(initiator, target);
        if (this.waitTime01 > 0)
        {
            // Example: a lifeTime of 2 seconds with waitTime01 of 0.5 waits 1 second.
            yield return new WaitForSeconds(vfx.lifeTime * this.waitTime01);
        }
        else
            yield break;
    }

    /// <summary>
    /// Resolves the flip position to a placeholder only when custom flip is on; otherwise returns
    /// null without resolving anything.
    /// </summary>
    public bool? GetVFXCustomFlip(bool useCustomFlip, EActionTaskTargetPosition customFlipTargetPosition,
        ActionTaskTarget initiator, ActionTaskTarget target)
    {
        if (useCustomFlip)
        {
            var placeholderType = this.GetPlaceholderTypeByTargetPosition(customFlipTargetPosition, initiator, target);
            var flip = this.GetVFXCustomFlip(useCustomFlip, placeholderType);
            return flip;
        }
        else
            return null;
    }

    public bool? GetVFXCustomFlip(bool useCustomFlip, ECharacterPlaceholderType placeholderType)
    {
        // The flip value follows whether the placeholder is on the right side.
        return this.GetVFXCustomFlip(useCustomFlip, placeholderType.IsRight());
    }

    public bool? GetVFXCustomFlip(bool useCustomFlip, bool flip)
    {
        if (useCustomFlip)
            return flip;
        else
            return null;
    }

    public VFX SpawnVFX(ActionTaskTarget initiator, ActionTaskTarget target)
    {
        Vector3 fxPosition;
        ECharacterPlaceholderType targetPlaceholderType;
        // A custom placeholder takes precedence over targetPosition. In either branch a socket
        // position replaces the base position only when the socket is found; otherwise the
        // placeholder position is kept.
        if (this.useCustomPosition)
        {
            fxPosition = this.GetPositionByPlaceholderType(this.customPlaceholderType);
            targetPlaceholderType = this.customPlaceholderType;
            if (this.useCustomSocket)
            {
                Vector3 resultPosition;
                var isSocketExist = this.GetSocketPositionByPlaceholderType(this.customPlaceholderType, this.customSocket, out resultPosition);
                if (isSocketExist)
                    fxPosition = resultPosition;
            }
        }
        else
        {
            fxPosition = this.GetPositionByTargetPosition(this.targetPosition, initiator, target);
            targetPlaceholderType = this.GetPlaceholderTypeByTargetPosition(this.targetPosition, initiator, target);
            if (this.useCustomSocket)
            {
                Vector3 resultPosition;
                var isSocketExist = this.GetSocketPositionByTargetPosition(this.targetPosition, initiator, target, this.customSocket, out resultPosition);
                if (isSocketExist)
                    fxPosition = resultPosition;
            }
        }

        // A missing entity logs an error and returns VFX.empty, and Run still reads that value's
        // lifeTime for its wait.
        var vfxEntity = GameDictionaries.GetEntityById<int, VFXEntity>(this.vfxId);
        if (vfxEntity == null)
        {
            this.logger.Error("Run: can't find vfxEntity with id=" + this.vfxId);
            return VFX.empty;
        }

        // These are two independent optional flips. One comes from the entity's FlipBySide flag
        // and follows the target placeholder's side. The other comes from flipFromPosition when
        // useFlipFromPosition is set. Each is null when its flag is off.
        var flipBySide = this.GetVFXCustomFlip(vfxEntity.FlipBySide, targetPlaceholderType);
        var targetFlipSide = this.GetVFXCustomFlip(this.useFlipFromPosition, this.flipFromPosition, initiator, target);
        var spawnedVFX = BattleController.Vfx.ShowVFX(vfxEntity.PrefabName, vfxEntity.AnimationName, (EVFXConfigurationMask)vfxEntity.ConfigurationMask,
            flipBySide, targetFlipSide, fxPosition, Quaternion.identity);
        return spawnedVFX;
    }
}
