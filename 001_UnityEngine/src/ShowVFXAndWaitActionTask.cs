/*
 * Supplies the base VFX task with a wait fraction read from the action element.
 */
using UnityEngine;

public class ShowVFXAndWaitActionTask : AbstractShowVFXActionTask
{
    private float _waitTime01;


    public ShowVFXAndWaitActionTask(ActionElement element, Character owner)
        :
        base(element, owner)
    {
        // Clamped to 0..1, so 1.4 becomes 1.
        _waitTime01 = Mathf.Clamp01(element.showVFXwaitSync_waitTime01);
    }


    public override float waitTime01
    {
        get { return _waitTime01; }
    }
}
