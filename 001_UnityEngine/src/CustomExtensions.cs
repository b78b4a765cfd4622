using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary> Small extensions the game calls on engine objects, placeholders, numbers, strings and collections. </summary>
public static class CustomExtensions
{
	#region Components

	public static T AddOrGetComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}

	public static void RemoveComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
	}

	/// <summary> The first T on the object or below it, inactive ones included. </summary>
	public static T GetComponentInHierarchy<T>(this GameObject go) where T : Component
	{
		return go.GetComponentInChildren<T>(true);
	}

	public static T GetComponentInHierarchy<T>(this Component component) where T : Component
	{
		return component.gameObject.GetComponentInHierarchy<T>();
	}

	/// <summary> Every T on the object or below it, inactive ones included. </summary>
	public static List<T> GetComponentsInHierarchy<T>(this Component component) where T : Component
	{
		return new List<T>(component.GetComponentsInChildren<T>(true));
	}

	public static void DestroyChildren(this Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
		}
	}

	#endregion

	#region Placeholders

	public static bool IsLeft(this ECharacterPlaceholderType type)
	{
		return type == ECharacterPlaceholderType.LEFT_TOP || type == ECharacterPlaceholderType.LEFT_MIDDLE ||
			type == ECharacterPlaceholderType.LEFT_BOTTOM || type == ECharacterPlaceholderType.LEFT_OFFSCREEN;
	}

	/// <summary> A placeholder on the battlefield (not an offscreen one). </summary>
	public static bool IsMajor(this ECharacterPlaceholderType type)
	{
		return type != ECharacterPlaceholderType.LEFT_OFFSCREEN && type != ECharacterPlaceholderType.RIGHT_OFFSCREEN;
	}

	#endregion

	#region Values and collections

	/// <summary> A random element (Randomx, so seeded blocks repeat), default for an empty list. </summary>
	public static T Random<T>(this IList<T> list)
	{
		int index;
		return list.Random(out index);
	}

	public static T Random<T>(this IList<T> list, out int index)
	{
		index = list == null || list.Count == 0 ? -1 : Randomx.Range(list.Count);
		return index < 0 ? default(T) : list[index];
	}

	/// <summary> A random element that depends only on the seed. </summary>
	public static T Random<T>(this IList<T> list, int seed)
	{
		return Randomx.RunWithSeed(seed, () => list.Random());
	}

	/// <summary> A signed number: "+5", "-5", "0". </summary>
	public static string ToPrettyString(this int value)
	{
		return value > 0 ? "+" + value : value.ToString();
	}

	public static bool Contains<T>(this T[] array, T value)
	{
		return Array.IndexOf(array, value) >= 0;
	}

	public static void AddRange<TBase, T>(this List<TBase> list, IEnumerable<T> items) where T : TBase
	{
		foreach (T item in items)
		{
			list.Add(item);
		}
	}

	public static void RemoveList<T>(this List<T> list, List<T> toRemove)
	{
		for (int i = 0; i < toRemove.Count; i++)
		{
			list.Remove(toRemove[i]);
		}
	}

	/// <summary> Grows the list with empty slots up to the count. </summary>
	public static void Expand<T>(this List<T> list, int count)
	{
		while (list.Count < count)
		{
			list.Add(default(T));
		}
	}

	#endregion

	#region Grids

	public static bool Contains<T>(this T[,] grid, int x, int y)
	{
		return grid != null && x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1);
	}

	/// <summary> The cells around (x, y) within the radius (a square), the centre and empty cells excluded. </summary>
	public static List<T> GetNeighbours<T>(this T[,] grid, int x, int y, int radius)
	{
		List<T> result = new List<T>();
		grid.GetNeighbours(x, y, radius, ref result);
		return result;
	}

	public static void GetNeighbours<T>(this T[,] grid, int x, int y, int radius, ref List<T> result)
	{
		result = result ?? new List<T>();
		result.Clear();
		for (int i = x - radius; i <= x + radius; i++)
		{
			for (int j = y - radius; j <= y + radius; j++)
			{
				AddCell(grid, i, j, (i != x || j != y), result);
			}
		}
	}

	/// <summary> The four cells beside (x, y), empty cells excluded. </summary>
	public static List<T> GetNeighboursCross<T>(this T[,] grid, int x, int y)
	{
		List<T> result = new List<T>();
		grid.GetNeighboursCross(x, y, ref result);
		return result;
	}

	public static void GetNeighboursCross<T>(this T[,] grid, int x, int y, ref List<T> result)
	{
		result = result ?? new List<T>();
		result.Clear();
		AddCell(grid, x, y + 1, true, result);
		AddCell(grid, x + 1, y, true, result);
		AddCell(grid, x, y - 1, true, result);
		AddCell(grid, x - 1, y, true, result);
	}

	private static void AddCell<T>(T[,] grid, int x, int y, bool add, List<T> result)
	{
		if (add && grid.Contains(x, y) && grid[x, y] != null)
		{
			result.Add(grid[x, y]);
		}
	}

	#endregion

	#region Rich text

	public static string Colorize(this string text, string hexcode)
	{
		return "<color=" + hexcode + ">" + text + "</color>";
	}

	public static string Colorize(this string text, Color color)
	{
		return text.Colorize(ToHex(color));
	}

	/// <summary> Appends what the action writes, coloured. </summary>
	public static StringBuilder Colorize(this StringBuilder sb, string hexcode, Action<StringBuilder> append)
	{
		sb.Append("<color=").Append(hexcode).Append('>');
		append(sb);
		return sb.Append("</color>");
	}

	public static string Size(this string text, int size)
	{
		return "<size=" + size + ">" + text + "</size>";
	}

	public static string FontSize(this string text, int size)
	{
		return text.Size(size);
	}

	public static string FontStyle(this string text, FontStyle style)
	{
		switch (style)
		{
			case UnityEngine.FontStyle.Bold: return "<b>" + text + "</b>";
			case UnityEngine.FontStyle.Italic: return "<i>" + text + "</i>";
			case UnityEngine.FontStyle.BoldAndItalic: return "<b><i>" + text + "</i></b>";
			default: return text;
		}
	}

	private static string ToHex(Color color)
	{
		return "#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a);
	}

	private static string ToHex(float channel)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
	}

	#endregion
}
