/// <summary>
/// Boolean holder that coroutines such as PassiveEffect.OnRun fill as their result.
/// </summary>
public class BoolWrapper : AbstractWrapper<bool> {
	public BoolWrapper() { }
	public BoolWrapper(bool value) : base(value) { }
}
