/*
 * A projectile task that overrides only the leg from start to target, using the optional custom
 * trajectory and rotation curves. The rest of the projectile flow is left to
 * AbstractProjectileActionTask.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RangeProjectileActionTask : AbstractProjectileActionTask
{
    public RangeProjectileActionTask(ActionElement element, Character owner)
               : base(element, owner)
    {
        useCustomTrajectory = element.rangeProjectile_useCustomTrajectory;
        customTrajectoryCurve = element.rangeProjectile_customTrajectoryCurve;

        useCustomRotation = element.rangeProjectile_useCustomRotationCurve;
        customRotationCurve = element.rangeProjectile_customRotationCurve;
    }

    public bool useCustomTrajectory { get; private set; }
    public AnimationCurve customTrajectoryCurve { get; private set; }
    public bool useCustomRotation { get; private set; }
    public AnimationCurve customRotationCurve { get; private set; }

    protected override IEnumerator MoveBeforeDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        // When a flag is off, a null curve is passed even if a curve is configured.
        AnimationCurve trajectoryCurve = useCustomTrajectory ? customTrajectoryCurve : null;
        AnimationCurve rotationCurve = useCustomRotation ? customRotationCurve : null;

        // Speed comes from moveType and moveValue held by the base class.
        yield return Enumerators.Move(projectile.transform, new Enumerators.SpeedInfo(moveType, moveValue), from, to, trajectoryCurve, rotationCurve);
    }
}
