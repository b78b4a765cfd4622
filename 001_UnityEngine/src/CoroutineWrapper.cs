using System.Collections;

// One coroutine of a parallel group: runs its enumerator and tells when it has ended.
public class CoroutineWrapper
{
	public CoroutineWrapper(IEnumerator enumerator)
	{
		this.enumerator = enumerator;
	}

	public IEnumerator enumerator { get; private set; }
	public bool isCompleted { get; private set; }

	public IEnumerator Run()
	{
		if (enumerator != null)
		{
			yield return enumerator;
		}
		isCompleted = true;
	}
}
