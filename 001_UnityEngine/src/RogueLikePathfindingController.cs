using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary> Finds the party's way over the map: through explored tiles to a tile beside them, never through blocked or locked ones. </summary>
public class RogueLikePathfindingController : MonoBehaviour
{
	private AStar astar;
	private Vector2i astarSize;

	/// <summary> The tiles to step on from 'from' to the target (the start excluded, the target last); empty if there is no way. </summary>
	public List<RogueLikeTile> GetPath(Vector2i from, RogueLikeTile target)
	{
		List<RogueLikeTile> result = new List<RogueLikeTile>();
		Vector2i size = RogueLikeController.Size;
		if (target == null || from.x < 0 || from.y < 0 || from.x >= size.x || from.y >= size.y || (from.x == target.x && from.y == target.y) || !CanEnter(target))
		{
			return result;
		}
		if (astar == null || astarSize != size)
		{
			astar = new AStar(size.x, size.y);
			astarSize = size;
		}
		List<Vector2i> path = astar.Search(from, new Vector2i(target.x, target.y), (node, start, end) =>
		{
			RogueLikeTile tile = RogueLikeController.GetTile(node.X, node.Y);
			return node == end ? CanEnter(tile) : CanPass(tile);
		});
		if (path != null)
		{
			for (int i = 1; i < path.Count; i++)
			{
				result.Add(RogueLikeController.GetTile(path[i]));
			}
		}
		return result;
	}

	public void ResetCache()
	{
		astar = null;
	}

	private static bool IsFree(RogueLikeTile tile)
	{
		return tile != null && !tile.mark.Has(ERogueLikeTileMark.BLOCKED) && !tile.mark.Has(ERogueLikeTileMark.LOCKED);
	}

	private static bool CanPass(RogueLikeTile tile)
	{
		return IsFree(tile) && tile.CheckStatus(ERogueLikeTileStatus.VISITED | ERogueLikeTileStatus.VISITED_FOREVER | ERogueLikeTileStatus.OPENED);
	}

	/// <summary> The last step may go into the unexplored (the move opens it), never into a wall. </summary>
	private static bool CanEnter(RogueLikeTile tile)
	{
		return IsFree(tile) && !tile.CheckStatus(ERogueLikeTileStatus.RESTRICTED);
	}
}
