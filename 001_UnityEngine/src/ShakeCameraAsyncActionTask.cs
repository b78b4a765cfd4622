/*
 * Starts a camera shake with the configured duration and radius, and completes in the same frame
 * without waiting for the shake to end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShakeCameraAsyncActionTask : AbstractActionTask
{
    public float duration { get; private set; }

    public float radius { get; private set; }

    public ShakeCameraAsyncActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        duration = element.shakeCamera_duration;
        radius = element.shakeCamera_radius;
    }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // If the scene has no BattleCamera, the task does nothing.
        BattleCamera camera = Object.FindObjectOfType<BattleCamera>();
        if (camera != null)
        {
            camera.StartShake(duration, radius);
        }
        yield break;
    }
}
