/*
 * A projectile task whose projectile continues past the point it is aimed at. MoveBeforeDamage
 * flies from start to target. MoveAfterDamage keeps going in the same direction for the same
 * distance again. Both legs share the base class's move type and value and the optional custom
 * trajectory and rotation curves, while the rest of the projectile flow stays in
 * AbstractProjectileActionTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PenetrationProjectileActionTask : AbstractProjectileActionTask
{
    public PenetrationProjectileActionTask(ActionElement element, Character owner)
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

        yield return Enumerators.Move(projectile.transform, new Enumerators.SpeedInfo(moveType, moveValue), from, to, trajectoryCurve, rotationCurve);
    }

    protected override IEnumerator MoveAfterDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        AnimationCurve trajectoryCurve = useCustomTrajectory ? customTrajectoryCurve : null;
        AnimationCurve rotationCurve = useCustomRotation ? customRotationCurve : null;

        // Example: from (0,0,0) to (4,0,0) gives dir (1,0,0) and dist 4, so the second leg runs
        // from (4,0,0) to (8,0,0). If from equals to, dir is the zero vector and the second leg
        // has zero length.
        Vector3 dir = (to - from).normalized;
        float dist = Vector3.Distance(from, to);

        yield return Enumerators.Move(projectile.transform, new Enumerators.SpeedInfo(moveType, moveValue), to, to + dir * dist, trajectoryCurve, rotationCurve);
    }
}
