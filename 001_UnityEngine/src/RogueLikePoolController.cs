/// <summary>
/// Adds no members to AbstractPoolController; all behaviour comes from the base class.
/// </summary>
public class RogueLikePoolController : AbstractPoolController
{
}
