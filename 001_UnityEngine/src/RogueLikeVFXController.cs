/// <summary>
/// A VFX controller whose only change from its base is taking objects from
/// RogueLikeController.Pool.
/// </summary>
public class RogueLikeVFXController : AbstractVFXController
{
	protected override AbstractPoolController pool => RogueLikeController.Pool;
}
