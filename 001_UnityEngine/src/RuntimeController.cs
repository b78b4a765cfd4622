/*
 * Gives static code a MonoBehaviour to run coroutines on. Awake stores the latest instance, and
 * Coroutine returns null without running anything if no instance has woken. Delay waits for the
 * yield instruction, then calls the callback if it is non-null.
 */
using System;
using System.Collections;
using UnityEngine;

public class RuntimeController : MonoBehaviour
{
	private static RuntimeController instance = null;

	private void Awake()
	{
		instance = this;
	}

	public static UnityEngine.Coroutine Coroutine(IEnumerator routine)
	{
		return instance != null ? instance.StartCoroutine(routine) : null;
	}

	public static UnityEngine.Coroutine Delay(YieldInstruction delay, Action callback)
	{
		return Coroutine(DelayCoroutine(delay, callback));
	}

	private static IEnumerator DelayCoroutine(YieldInstruction delay, Action callback)
	{
		yield return delay;
		if (callback != null)
		{
			callback();
		}
	}
}
