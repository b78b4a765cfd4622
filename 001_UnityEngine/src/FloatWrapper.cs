/// <summary>
/// Float holder for results passed back by reference.
/// </summary>
public class FloatWrapper : AbstractWrapper<float> {
	public FloatWrapper() { }
	public FloatWrapper(float value) : base(value) { }
}
