using UnityEngine;

/// <summary> A straight path of the scheme between two neighbouring rooms. </summary>
public class RogueLikeSchemePathInfo : AbstractRogueLikeObjectInfo
{
	public RogueLikeSchemePathInfo(int x, int y, int width, int height) : base(x, y, width, height)
	{
	}

	/// <summary> A path from the right side of left to the left side of right, at a random row both share away from the corners; null if none. </summary>
	public static RogueLikeSchemePathInfo ParseHorizontal(RogueLikeSchemeRoomInfo left, RogueLikeSchemeRoomInfo right, int thickness)
	{
		int min = Mathf.Max(left.yMin, right.yMin) + 1;
		int max = Mathf.Min(left.yMax, right.yMax) - 1 - thickness;
		if (max < min)
		{
			return null;
		}
		return new RogueLikeSchemePathInfo(left.xMax, Randomx.Range(min, max + 1), Mathf.Max(0, right.xMin - left.xMax), thickness);
	}

	/// <summary> A path from the bottom side of top to the top side of bottom, at a random column both share away from the corners; null if none. </summary>
	public static RogueLikeSchemePathInfo ParseVertical(RogueLikeSchemeRoomInfo top, RogueLikeSchemeRoomInfo bottom, int thickness)
	{
		int min = Mathf.Max(top.xMin, bottom.xMin) + 1;
		int max = Mathf.Min(top.xMax, bottom.xMax) - 1 - thickness;
		if (max < min)
		{
			return null;
		}
		return new RogueLikeSchemePathInfo(Randomx.Range(min, max + 1), top.yMax, thickness, Mathf.Max(0, bottom.yMin - top.yMax));
	}
}
