using System;
using UnityEngine;

/// <summary> Random numbers over UnityEngine.Random; RunWithSeed makes a block deterministic for a seed. </summary>
public static class Randomx
{
	/// <summary> The seed of the innermost RunWithSeed, 0 outside. </summary>
	public static int seed { get; private set; }

	public static Vector2 insideUnitCircle
	{
		get
		{
			float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
			float radius = Mathf.Sqrt(UnityEngine.Random.Range(0f, 1f));
			return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
		}
	}

	/// <summary> [0, max) </summary>
	public static int Range(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}

	/// <summary> [min, max) </summary>
	public static int Range(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary> [min, max) </summary>
	public static uint Range(uint min, uint max)
	{
		return max <= min ? min : min + (uint)UnityEngine.Random.Range(0, (int)Math.Min(max - min, int.MaxValue));
	}

	/// <summary> [min, max] </summary>
	public static float Range(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary> True with the chance given in percents. </summary>
	public static bool Random100(float chance100)
	{
		return chance100 >= 100f || (chance100 > 0f && UnityEngine.Random.Range(0f, 100f) < chance100);
	}

	/// <summary> A seed that depends only on the position. </summary>
	public static int PseudoSeed(int x, int y)
	{
		return unchecked(x * 73856093 ^ y * 19349663);
	}

	public static void RunWithSeed(int seed, Action action)
	{
		RunWithSeed<object>(seed, () =>
		{
			action();
			return null;
		});
	}

	public static T RunWithSeed<T>(int seed, Func<T> func)
	{
		UnityEngine.Random.State oldState = UnityEngine.Random.state;
		int oldSeed = Randomx.seed;
		UnityEngine.Random.InitState(seed);
		Randomx.seed = seed;
		try
		{
			return func();
		}
		finally
		{
			UnityEngine.Random.state = oldState;
			Randomx.seed = oldSeed;
		}
	}
}
