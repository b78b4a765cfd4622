/*
 * Holds a generated layout. Every property has a private setter and is assigned once in the
 * constructor, so it cannot be reassigned from outside. The rooms and paths lists are stored by
 * reference as passed in, so later changes the caller makes to those lists show through here.
 */
using System.Collections.Generic;

/// <summary> The layout generated from a seed: rooms on a grid and the paths that join them. </summary>
public class RogueLikeSchemeInfo
{
	public RogueLikeSchemeInfo(int locationId, int locationLevel, int seed, int mapWidth, int mapHeight, int roomWidth, int roomHeight, List<RogueLikeSchemeRoomInfo> rooms, List<RogueLikeSchemePathInfo> paths)
	{
		this.locationId = locationId;
		this.locationLevel = locationLevel;
		this.seed = seed;
		this.mapWidth = mapWidth;
		this.mapHeight = mapHeight;
		this.roomWidth = roomWidth;
		this.roomHeight = roomHeight;
		this.rooms = rooms;
		this.paths = paths;
	}

	public int locationId { get; private set; }
	public int locationLevel { get; private set; }
	public int seed { get; private set; }
	public int mapWidth { get; private set; }
	public int mapHeight { get; private set; }
	public int roomWidth { get; private set; }
	public int roomHeight { get; private set; }
	public List<RogueLikeSchemeRoomInfo> rooms { get; private set; }
	public List<RogueLikeSchemePathInfo> paths { get; private set; }
}
