/// <summary> A value a coroutine hands back to its caller. </summary>
public abstract class AbstractWrapper<T>
{
	public T value;

	protected AbstractWrapper() { }

	protected AbstractWrapper(T value)
	{
		this.value = value;
	}
}
