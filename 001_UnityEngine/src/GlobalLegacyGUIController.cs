using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Runs the registered immediate-mode GUI callbacks (cheats, debug views) from one OnGUI. Callbacks may
/// register before the controller exists. </summary>
public class GlobalLegacyGUIController : MonoBehaviour
{
	private static readonly List<Action> callbacks = new List<Action>();

	public static void Register(Action callback)
	{
		if (callback != null && !callbacks.Contains(callback))
		{
			callbacks.Add(callback);
		}
	}

	public static void Unregister(Action callback)
	{
		callbacks.Remove(callback);
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnGUI()
	{
		Action[] current = callbacks.ToArray();
		for (int i = 0; i < current.Length; i++)
		{
			current[i]();
		}
	}
}
