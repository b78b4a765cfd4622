/// <summary>
/// Projectile controller whose pool is the shared BattleController.Pool.
/// </summary>
public class BattleProjectileController : AbstractProjectileController
{
    protected override AbstractPoolController pool
    {
        get
        {
            return BattleController.Pool;
        }
    }
}
