/// <summary>
/// Declares no members of its own, so all it does comes from AbstractPreloaderController.
/// </summary>
public class WorldMapPreloaderController : AbstractPreloaderController
{
}
