/*
 * Adds its single prefab to the preload list and ends without yielding a frame.
 */
using System.Collections;
using System.Collections.Generic;

public class PreloaderTask : IPreloaderTask
{
	private readonly UnityEngine.Object prefab;

	public PreloaderTask(UnityEngine.Object prefab)
	{
		this.prefab = prefab;
	}

	public IEnumerator CollectPreloadObjects(List<UnityEngine.Object> collection)
	{
		collection.Add(prefab);
		yield break;
	}
}
