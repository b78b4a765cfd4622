/// <summary>
/// Pairs a bool result with an ELoadInfoMask; the parameterless constructor gives false and the
/// mask's default value.
/// </summary>
public class RogueLikeAbilityResult
{
	public bool result;

	public ELoadInfoMask saveMask;

	public RogueLikeAbilityResult()
		: this(false, default(ELoadInfoMask))
	{
	}

	public RogueLikeAbilityResult(bool result, ELoadInfoMask saveMask)
	{
		this.result = result;
		this.saveMask = saveMask;
	}
}
