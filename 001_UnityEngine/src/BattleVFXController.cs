/// <summary>
/// VFX controller whose pool is the shared BattleController.Pool.
/// </summary>
public class BattleVFXController : AbstractVFXController
{
    protected override AbstractPoolController pool
    {
        get
        {
            return BattleController.Pool;
        }
    }
}
