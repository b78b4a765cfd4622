using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Does the host's part for a test: a fresh world over the shipped data, a new save folder, frames.</summary>
public static class TestGame
{
	/// <summary> A fresh world; a start with the same save folder passes it. </summary>
	public static void Reset(string save = null)
	{
		// Every concrete window's static parameterless DestroyWindow, where one exists, closes
		// what an earlier test left open.
		foreach (Type type in typeof(BaseWindow).Assembly.GetTypes())
		{
			if (typeof(BaseWindow).IsAssignableFrom(type) && !type.IsAbstract)
			{
				type.GetMethod("DestroyWindow", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);
			}
		}
		EngineLoop.Reset();
		// UniversalInput's static start made its behaviour once; a reset destroyed it
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(UniversalInput).TypeHandle);
		if (UnityEngine.Object.FindObjectOfType<UniversalInputBehaviour>() == null)
		{
			new GameObject("UniversalInput").AddComponent<UniversalInputBehaviour>();
		}
		// handlers an earlier test's states left on the profile, scene and input events
		UniversalInput.onInputChanged = null;
		GamerController.onSelected = null;
		GamerController.onDeselected = null;
		LoadSceneController.onSceneLoaded = null;
		typeof(BattleController).GetField("onStarted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null); // a battle left before its start
		string dir = AppContext.BaseDirectory;
		// Walks up from the test binaries to the folder holding the game's data. If none is found,
		// GetDirectoryName reaches null at the root and Path.Combine throws.
		while (!Directory.Exists(Path.Combine(dir, "001_UnityEngine", "Resources")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		Application.dataPath = Path.Combine(dir, "001_UnityEngine");
		// Without a folder, each call gets a new temp folder, 32 hex digits after "game-tests-".
		Application.persistentDataPath = save ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		// Gamer keeps the save folder it saw first, as a player's run does; each test gets its own.
		typeof(Gamer).GetField("mtApplicationPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Utils.GetApplicationPath());
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Each step is 1/30 s, so the default 600 frames of Until are 20 s of game time.
			EngineLoop.Step(1F / 30F);
		}
	}

	/// <summary> Runs frames until the condition holds (asked once before each frame), at most that many frames. </summary>
	public static bool Until(Func<bool> condition, int frames = 600)
	{
		// The condition is checked before any frame runs, so one that already holds costs no
		// frame. With frames 0 the result is false without checking.
		for (int i = 0; i < frames; i++, Frames(1))
		{
			if (condition())
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsActive(EGlobalStateType state)
	{
		IGlobalState current = GlobalSequenceController.GetCurrentState();
		// A state still activating does not count.
		return current != null && current.id == state && current.activeType == EGlobalStateActivateType.ACTIVE;
	}

	/// <summary> A user's key pressed for a frame. </summary>
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		// The frame after release lets the key-up be seen.
		Frames(1);
	}

	/// <summary> The mouse over an object, then, for a click, the left button pressed for a frame. </summary>
	public static void Mouse(string path, bool click = true)
	{
		Input.mousePosition = Center(path);
		Frames(1);
		// With click false the button is never pressed: only the pointer moves.
		Input.SetKey(KeyCode.Mouse0, click);
		Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		Frames(2);
	}

	/// <summary> Over a UI object's rect, or a scene object's collider as the camera sees it. </summary>
	public static Vector3 Center(string path)
	{
		Transform t = EngineLoop.Find(path).transform;
		RectTransform rect = t as RectTransform;
		// A scene object needs a Collider2D here.
		return rect != null ? rect.TransformPoint(rect.rect.center) : Camera.main.WorldToScreenPoint(t.position + (Vector3)t.GetComponent<Collider2D>().offset);
	}

	/// <summary> Creates the start object as the first scene would and runs until the menu is active. </summary>
	public static void StartToMenu()
	{
		new GameObject(TypeOf<GlobalSequenceController>.Name).AddComponent<GlobalSequenceController>();
		Assert.True(Until(() => IsActive(EGlobalStateType.MENU)), "state MENU not reached");
		Frames(10);
	}
}
