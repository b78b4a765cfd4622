/*
 * Adds to the preload list the Resources prefab named for each entity. Entities with a null or
 * empty name are skipped, and all loads happen in one step with no yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreloaderTaskForEntity<T> : IPreloaderTask
{
	private readonly IEnumerable<T> entities;
	private readonly Func<T, string> getPrefabName;

	public PreloaderTaskForEntity(IEnumerable<T> entities, Func<T, string> getPrefabName)
	{
		this.entities = entities;
		this.getPrefabName = getPrefabName;
	}

	public IEnumerator CollectPreloadObjects(List<UnityEngine.Object> collection)
	{
		foreach (T entity in entities)
		{
			string prefabName = getPrefabName(entity);
			if (!string.IsNullOrEmpty(prefabName))
			{
				collection.Add(Resources.Load<GameObject>(prefabName));
			}
		}
		yield break;
	}
}
