using System;
using UnityEngine;

public static class Mathx
{
	/// <summary> min &lt;= value &lt;= max </summary>
	public static bool Inside<T>(T value, T min, T max) where T : IComparable<T>
	{
		return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
	}

	/// <summary> min &lt; value &lt; max </summary>
	public static bool Between<T>(T value, T min, T max) where T : IComparable<T>
	{
		return value.CompareTo(min) > 0 && value.CompareTo(max) < 0;
	}

	public static T Min<T>(T a, T b) where T : IComparable<T>
	{
		return a.CompareTo(b) <= 0 ? a : b;
	}

	/// <summary> Where value lies from a (0) to b (1), clamped. </summary>
	public static float Unlerp(float value, float a, float b)
	{
		return a == b ? 0f : Mathf.Clamp01((value - a) / (b - a));
	}

	/// <summary> The angle in degrees (-180..180] of the direction from one point to another. </summary>
	public static float SignedAngle(Vector2 from, Vector2 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}
}
