/// <summary>
/// Battle pool; all its behavior comes from AbstractPoolController.
/// </summary>
public class BattlePoolController : AbstractPoolController
{
}
