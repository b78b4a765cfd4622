/*
 * Collects enumerators, wrapping each in a CoroutineWrapper in the order added. GetWrappers hands
 * out the live list rather than a copy.
 */
using System.Collections;
using System.Collections.Generic;

public class CoroutineWrappers {
	private List<CoroutineWrapper> wrappers = new List<CoroutineWrapper>();

	public CoroutineWrappers() { }

	public void Add(IEnumerator enumerator) {
		wrappers.Add(new CoroutineWrapper(enumerator));
	}

	public List<CoroutineWrapper> GetWrappers() {
		return wrappers;
	}
}
