/*
 * Adds to the preload list the window prefab at the windows path followed by the window type's
 * short class name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreloaderTaskForWindow : IPreloaderTask
{
	private readonly Type windowType;

	public PreloaderTaskForWindow(Type windowType)
	{
		this.windowType = windowType;
	}

	public IEnumerator CollectPreloadObjects(List<UnityEngine.Object> collection)
	{
		collection.Add(Resources.Load<GameObject>(WindowsManager.WINDOWS_PATH + windowType.Name));
		yield break;
	}
}
