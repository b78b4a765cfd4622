using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Does the host's part for a test: a fresh world over the shipped data, a new save folder, frames.</summary>
public static class TestGame
{
	public static void Reset()
	{
		foreach (Type type in typeof(BaseWindow).Assembly.GetTypes())
		{
			if (typeof(BaseWindow).IsAssignableFrom(type) && !type.IsAbstract)
			{
				type.GetMethod("DestroyWindow", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);
			}
		}
		EngineLoop.Reset();
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "001_UnityEngine", "Resources")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		Application.dataPath = Path.Combine(dir, "001_UnityEngine");
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		// Gamer keeps the save folder it saw first, as a player's run does; each test gets its own.
		typeof(Gamer).GetField("mtApplicationPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Utils.GetApplicationPath());
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.Step(1F / 30F);
		}
	}
}
