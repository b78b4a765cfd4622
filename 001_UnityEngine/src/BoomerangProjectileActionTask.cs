/*
 * Projectile task whose projectile flies from the start point to the target and then back. Both
 * legs use the shared move type and value. Each leg has its own optional trajectory curve, and
 * when a leg's flag is off, null is passed as the curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoomerangProjectileActionTask : AbstractProjectileActionTask
{
    public BoomerangProjectileActionTask(ActionElement element, Character owner)
        : base(element, owner)
    {
        this.useForwardCustomTrajectory = element.rangeProjectile_useCustomTrajectory;
        this.customForwardTrajectoryCurve = element.rangeProjectile_customTrajectoryCurve;
        this.useBackwardCustomTrajectory = element.rangeProjectile_useBackwardCustomTrajectory;
        this.customBackwardTrajectoryCurve = element.rangeProjectile_customBackwardTrajectoryCurve;
    }

    public bool useForwardCustomTrajectory { get; private set; }
    public AnimationCurve customForwardTrajectoryCurve { get; private set; }
    public bool useBackwardCustomTrajectory { get; private set; }
    public AnimationCurve customBackwardTrajectoryCurve { get; private set; }

    protected override IEnumerator MoveBeforeDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        var trajectory = this.useForwardCustomTrajectory ? this.customForwardTrajectoryCurve : null;
        // The forward leg moves from the start point to the target point.
        yield return projectile.transform.Move(new Enumerators.SpeedInfo(this.moveType, this.moveValue), from, to, trajectory);
    }

    protected override IEnumerator MoveAfterDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        var trajectory = this.useBackwardCustomTrajectory ? this.customBackwardTrajectoryCurve : null;
        // The endpoints are swapped relative to the forward leg, so this leg travels from the
        // target point back to the start point.
        yield return projectile.transform.Move(new Enumerators.SpeedInfo(this.moveType, this.moveValue), to, from, trajectory);
    }
}
