/// <summary>
/// Battle preloader; all its behavior comes from AbstractPreloaderController.
/// </summary>
public class BattlePreloaderController : AbstractPreloaderController
{
}
