/// <summary>
/// Adds no members to AbstractPreloaderController; all behaviour comes from the base class.
/// </summary>
public class RogueLikePreloaderController : AbstractPreloaderController
{
}
