using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Opens the windows: loads a window's prefab from Resources, puts it under the UI root (kept across scenes) and tracks the open windows. </summary>
public static class WindowsManager
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(WindowsManager));

	public const string WINDOWS_PATH = "Windows/";
	public const string ROOT_NAME = "UI";

	private static readonly List<BaseWindow> windows = new List<BaseWindow>();
	private static Transform root;

	private static Transform Root
	{
		get
		{
			if (root == null)
			{
				GameObject go = new GameObject(ROOT_NAME);
				UnityEngine.Object.DontDestroyOnLoad(go);
				root = go.transform;
			}
			return root;
		}
	}

	public static T LoadAndGet<T>() where T : BaseWindow
	{
		string path = WINDOWS_PATH + typeof(T).Name;
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			logger.Error("LoadAndGet: no window prefab at " + path);
			return null;
		}

		GameObject go = UnityEngine.Object.Instantiate(prefab, Root);
		go.name = typeof(T).Name;
		T window = go.GetComponent<T>();
		if (window == null)
		{
			logger.Error("LoadAndGet: prefab " + path + " has no " + typeof(T).Name);
			UnityEngine.Object.Destroy(go);
		}
		return window;
	}

	public static void AddWindow(BaseWindow window)
	{
		if (!windows.Contains(window))
		{
			windows.Add(window);
		}
	}

	public static void RemoveWindow(BaseWindow window)
	{
		windows.Remove(window);
	}

	/// <summary> Whether a window other than the given types is shown. </summary>
	public static bool HasOpenedWindows(params Type[] ignoredTypes)
	{
		windows.RemoveAll(x => x == null);
		foreach (BaseWindow window in windows)
		{
			if (window.visible && Array.IndexOf(ignoredTypes, window.GetType()) < 0)
			{
				return true;
			}
		}
		return false;
	}
}
