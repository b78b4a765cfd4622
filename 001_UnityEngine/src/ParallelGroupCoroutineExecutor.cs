/*
 * Starts every wrapper's coroutine on the owner at once, then yields each frame until all report
 * completion. Dispose stops any that are still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs a group of coroutines side by side on an owner and waits until all have ended.
public class ParallelGroupCoroutineExecutor : IDisposable
{
	private MonoBehaviour owner;
	private readonly List<Coroutine> coroutines = new List<Coroutine>();

	public IEnumerator Execute(MonoBehaviour owner, CoroutineWrappers wrappers)
	{
		this.owner = owner;
		var list = wrappers.GetWrappers();
		for (int i = 0; i < list.Count; i++)
		{
			coroutines.Add(owner.StartCoroutine(list[i].Run()));
		}
		for (int i = 0; i < list.Count; i++)
		{
			// Waiting goes through the wrappers in list order, and it ends early if the owner is
			// destroyed.
			while (!list[i].isCompleted && owner != null)
			{
				yield return null;
			}
		}
		// Handles are dropped after a normal finish, so a later Dispose has nothing to stop.
		coroutines.Clear();
	}

	public void Dispose()
	{
		if (owner != null)
		{
			for (int i = 0; i < coroutines.Count; i++)
			{
				if (coroutines[i] != null)
				{
					owner.StopCoroutine(coroutines[i]);
				}
			}
		}
		coroutines.Clear();
		owner = null;
	}
}
