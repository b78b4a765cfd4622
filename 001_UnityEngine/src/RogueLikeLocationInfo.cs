/*
 * Keeps the whole state of one run: a width-by-height tile grid, named positions, turn count,
 * sinmeter, quests, delayed tasks and per-character buffs. Reset puts the location into the
 * invalid state (seed -1, no grid), and Create then allocates an empty grid that callers fill
 * through the indexer. The tile lookups treat anything off the grid or before Create as "no tile".
 * Sinmeter changes go out through onSinmeterDelta and then onSinmeterChanged, which
 * RogueLikeGlobalBuffsController uses to swap its rate buff. Load must read fields in exactly the
 * order Save writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary> A saved rogue-like location: the generated map, the party's positions, turns, sinmeter, quests, delayed tasks and buffs. </summary>
public class RogueLikeLocationInfo : LocationInfo
{
	/// <summary>
	/// GetPosition returns this when a position type has no entry. Contains rejects negative
	/// coordinates, so this value never names a real tile.
	/// </summary>
	public static readonly Vector2i INVALID_POSITION = new Vector2i(-1, -1);

	/// <summary>
	/// Indexed [x, y] and allocated width by height in Create. It is null until Create or Load, and
	/// single entries may also be null; every lookup below treats both cases as no tile.
	/// </summary>
	private RogueLikeTileInfo[,] tiles;
	/// <summary>
	/// Holds one coordinate per position type; SetPosition keeps the previous LAST_POSITION under
	/// PREV_POSITION.
	/// </summary>
	private Dictionary<ERogueLikePositionType, Vector2i> positions = new Dictionary<ERogueLikePositionType, Vector2i>();

	/// <summary>
	/// Save does not write these listeners; ClearCallbacks drops all three at once.
	/// </summary>
	public Action<int> onSinmeterChanged;
	public Action<int> onSinmeterDelta;
	public Action<RogueLikeQuestInfo> onQuestTaken;

	public RogueLikeLocationInfo()
	{
		// Both constructors run Reset so the lists and the dictionary are non-null and seed is -1,
		// the invalid state, before anything else touches the object.
		Reset();
	}

	public RogueLikeLocationInfo(int id) : base(id)
	{
		Reset();
	}

	#region Properties

	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int level { get; private set; }
	public int seed { get; private set; }
	public int width { get; private set; }
	public int height { get; private set; }
	public int turnsCount { get; private set; }
	public int sinmeter { get; private set; }
	public int customGlobalBuffsId { get; private set; }
	public List<RogueLikeQuestInfo> quests { get; private set; }
	public List<RogueLikeDelayedTaskInfo> delayedTasks { get; private set; }
	public Dictionary<int, List<BuffInfo>> buffs { get; private set; }

	/// <summary>
	/// True only after Create, or after a Load that read a seed other than -1 and a grid.
	/// </summary>
	public bool isValid => seed != -1 && tiles != null;
	/// <summary>
	/// Invalid is not the same as broken. Seed -1 with no grid is a normal, not-yet-generated
	/// location; seed 5 with width 0 or a null grid is broken.
	/// </summary>
	public bool isBroken => quests == null || delayedTasks == null || buffs == null || (seed != -1 && (tiles == null || width <= 0 || height <= 0));

	/// <summary>
	/// The getter is bounds-checked and returns null off the grid. The setter writes straight into
	/// the array, so it throws off the grid and also before Create, when tiles is null.
	/// </summary>
	public RogueLikeTileInfo this[int x, int y]
	{
		get { return Get(x, y); }
		set { tiles[x, y] = value; }
	}

	#endregion

	#region Lifecycle

	/// <summary> Starts a new run of the location on a freshly generated map of the given size. </summary>
	public void Create(int level, int seed, int width, int height, Vector2i startPos)
	{
		// Reset first, so the quests, buffs, turns and sinmeter of a previous run do not carry
		// over. START and LAST_POSITION are assigned directly rather than through SetPosition, so
		// no PREV_POSITION exists until the first move.
		Reset();
		this.level = level;
		this.seed = seed;
		this.width = width;
		this.height = height;
		tiles = new RogueLikeTileInfo[width, height];
		positions[ERogueLikePositionType.START] = startPos;
		positions[ERogueLikePositionType.LAST_POSITION] = startPos;
	}

	/// <summary> Forgets the run: the location becomes invalid and is generated again next time. </summary>
	public void Reset()
	{
		// A reset location starts at level 1, not 0.
		level = 1;
		seed = -1;
		width = 0;
		height = 0;
		tiles = null;
		positions.Clear();
		turnsCount = 0;
		sinmeter = 0;
		customGlobalBuffsId = 0;
		quests = new List<RogueLikeQuestInfo>();
		delayedTasks = new List<RogueLikeDelayedTaskInfo>();
		buffs = new Dictionary<int, List<BuffInfo>>();
	}

	public void ClearCallbacks()
	{
		onSinmeterChanged = null;
		onSinmeterDelta = null;
		onQuestTaken = null;
	}

	#endregion

	#region Tiles

	public bool Contains(int x, int y)
	{
		// Returns false whenever tiles is null, which makes Get and every neighbour search safe to
		// call before Create.
		return tiles != null && x >= 0 && y >= 0 && x < width && y < height;
	}

	public RogueLikeTileInfo Get(int x, int y)
	{
		return Contains(x, y) ? tiles[x, y] : null;
	}

	/// <summary> NORMAL for a walkable tile; a wall is an EDGE beside walkable tiles, an OUTER_CORNER or INNER_CORNER where they
	/// touch it only at a corner or from two sides, a BLOCKER among walls; NONE where no tile is. </summary>
	public ERogueLikeTilePosition GetTilePosition(int x, int y)
	{
		RogueLikeTileInfo tile = Get(x, y);
		if (tile == null)
		{
			return ERogueLikeTilePosition.NONE;
		}
		if (tile.status != ERogueLikeTileStatus.RESTRICTED)
		{
			return ERogueLikeTilePosition.NORMAL;
		}
		// h means a walkable tile lies left or right, v means one lies above or below. For
		// example, a wall with walkable tiles at (x-1, y) and (x, y+1) gets INNER_CORNER; a wall
		// whose only walkable neighbour is at (x+1, y+1) gets OUTER_CORNER.
		bool h = IsWalkable(x - 1, y) || IsWalkable(x + 1, y);
		bool v = IsWalkable(x, y - 1) || IsWalkable(x, y + 1);
		if (h && v)
		{
			return ERogueLikeTilePosition.INNER_CORNER;
		}
		if (h || v)
		{
			return ERogueLikeTilePosition.EDGE;
		}
		if (IsWalkable(x - 1, y - 1) || IsWalkable(x + 1, y - 1) || IsWalkable(x - 1, y + 1) || IsWalkable(x + 1, y + 1))
		{
			return ERogueLikeTilePosition.OUTER_CORNER;
		}
		return ERogueLikeTilePosition.BLOCKER;
	}

	private bool IsWalkable(int x, int y)
	{
		// Off-grid and null tiles count as not walkable, so a wall on the map border is judged
		// only by its in-grid neighbours.
		RogueLikeTileInfo tile = Get(x, y);
		return tile != null && tile.status != ERogueLikeTileStatus.RESTRICTED;
	}

	public List<RogueLikeTileInfo> GetNeighbours(Vector2i pos, int radius)
	{
		return GetNeighbours(pos.x, pos.y, radius);
	}

	/// <summary> The tiles around (x, y) within the radius, the centre excluded. </summary>
	public List<RogueLikeTileInfo> GetNeighbours(int x, int y, int radius)
	{
		// Scans a square of side 2*radius+1 clipped to the grid. Radius 1 at (0,0) yields only
		// (0,1), (1,0) and (1,1). Radius 0 or a negative radius yields an empty list.
		List<RogueLikeTileInfo> result = new List<RogueLikeTileInfo>();
		for (int i = x - radius; i <= x + radius; i++)
		{
			for (int j = y - radius; j <= y + radius; j++)
			{
				RogueLikeTileInfo tile = Get(i, j);
				if (tile != null && (i != x || j != y))
				{
					result.Add(tile);
				}
			}
		}
		return result;
	}

	/// <summary> Marks the unexplored tiles around (x, y) as blocked; returns the tiles changed. </summary>
	public List<RogueLikeTileInfo> BlockTile(int x, int y, int radius)
	{
		List<RogueLikeTileInfo> result = GetNeighbours(x, y, radius);
		// Keeps only tiles that are UNAVAILABLE or AVAILABLE and not already blocked. The centre
		// is never among them, so the returned list is exactly the tiles this call changed.
		result.RemoveAll(t => t.mark.Has(ERogueLikeTileMark.BLOCKED) || !(t.status == ERogueLikeTileStatus.UNAVAILABLE || t.status == ERogueLikeTileStatus.AVAILABLE));
		result.ForEach(t => t.AddMark(ERogueLikeTileMark.BLOCKED));
		return result;
	}

	/// <summary> Lifts the block from (x, y) and the tiles around it; returns the tiles changed. </summary>
	public List<RogueLikeTileInfo> UnblockTile(int x, int y, int radius)
	{
		List<RogueLikeTileInfo> result = GetNeighbours(x, y, radius);
		if (Get(x, y) != null)
		{
			// Unlike BlockTile, the centre tile is included, so it is unblocked too.
			result.Add(Get(x, y));
		}
		result.RemoveAll(t => !t.mark.Has(ERogueLikeTileMark.BLOCKED));
		result.ForEach(t => t.RemoveMark(ERogueLikeTileMark.BLOCKED));
		return result;
	}

	public void GetRoomStats(Dictionary<ERogueLikeLocationStatsType, int> stats)
	{
		// Every enum value is set to 0 first, so callers can read any key even when the grid is
		// null.
		stats.Clear();
		foreach (ERogueLikeLocationStatsType type in Enum.GetValues(typeof(ERogueLikeLocationStatsType)))
		{
			stats[type] = 0;
		}
		if (tiles == null)
		{
			return;
		}
		foreach (RogueLikeTileInfo tile in tiles)
		{
			if (tile == null || tile.status == ERogueLikeTileStatus.RESTRICTED)
			{
				continue;
			}
			// Only VISITED and VISITED_FOREVER count as done, so OPENED and AVAILABLE tiles are
			// still "left". Walls were skipped above.
			bool left = tile.status != ERogueLikeTileStatus.VISITED && tile.status != ERogueLikeTileStatus.VISITED_FOREVER;
			if (tile.type == ERogueLikeTileType.BATTLE)
			{
				// BATTLES counts every battle tile, visited or not, while ENEMIES_LEFT below
				// counts unvisited BATTLE and BOSS tiles.
				stats[ERogueLikeLocationStatsType.BATTLES]++;
			}
			if (left)
			{
				stats[ERogueLikeLocationStatsType.TILES_LEFT]++;
				if (tile.type == ERogueLikeTileType.BATTLE || tile.type == ERogueLikeTileType.BOSS)
				{
					stats[ERogueLikeLocationStatsType.ENEMIES_LEFT]++;
				}
				if (tile.type == ERogueLikeTileType.CHEST)
				{
					stats[ERogueLikeLocationStatsType.CHESTS_LEFT]++;
				}
				if (tile.type == ERogueLikeTileType.TRAP)
				{
					stats[ERogueLikeLocationStatsType.TRAPS_LEFT]++;
				}
			}
		}
	}

	#endregion

	#region Positions

	public Vector2i GetPosition(ERogueLikePositionType type)
	{
		Vector2i pos;
		return positions.TryGetValue(type, out pos) ? pos : INVALID_POSITION;
	}

	/// <summary> Sets a position; setting LAST_POSITION keeps the former one as PREV_POSITION. </summary>
	public void SetPosition(ERogueLikePositionType type, Vector2i pos)
	{
		// The ContainsKey check makes a first LAST_POSITION on an empty map leave PREV_POSITION
		// absent instead of storing a default coordinate.
		if (type == ERogueLikePositionType.LAST_POSITION && positions.ContainsKey(type))
		{
			positions[ERogueLikePositionType.PREV_POSITION] = positions[type];
		}
		positions[type] = pos;
	}

	public void ClearPosition(ERogueLikePositionType type)
	{
		positions.Remove(type);
	}

	#endregion

	#region Turns, sinmeter, quests, buffs, tasks

	public bool IncrementTurnsDone()
	{
		turnsCount++;
		// Always returns true; there is no turn limit here.
		return true;
	}

	/// <summary> Adds delta to the sinmeter (never below 0); false if it did not change. </summary>
	public bool ChangeSinmeter(int delta, out ELoadInfoMask saveMask)
	{
		// The value is clamped at 0. Sinmeter 3 with delta -5 becomes 0 with a real delta of -3,
		// and listeners receive -3. Sinmeter 0 with delta -2 stays 0, so the call returns false
		// with an empty mask and no stat or callback.
		int value = Mathf.Max(0, sinmeter + delta);
		if (value == sinmeter)
		{
			saveMask = 0;
			return false;
		}
		int realDelta = value - sinmeter;
		sinmeter = value;
		GamerController.gamer.statsInfo.ROGUE_LIKE_SINMETER_CHANGES.Increment();
		// LOCATION tells the caller that the location has to be saved; the stat counter above
		// rises once per real change.
		saveMask = ELoadInfoMask.LOCATION;
		// onSinmeterDelta fires before onSinmeterChanged, and both fire only after the new value
		// is stored.
		if (onSinmeterDelta != null)
		{
			onSinmeterDelta(realDelta);
		}
		if (onSinmeterChanged != null)
		{
			onSinmeterChanged(sinmeter);
		}
		return true;
	}

	public void AddQuest(RogueLikeQuestInfo quest)
	{
		// There is no duplicate check, and the listener fires after the quest is already in the
		// list.
		quests.Add(quest);
		if (onQuestTaken != null)
		{
			onQuestTaken(quest);
		}
	}

	public RogueLikeQuestInfo GetQuestById(int questId)
	{
		// Returns the first quest with that id, or null.
		return quests.Find(q => q.questId == questId);
	}

	/// <summary> Keeps a buff of a party member for the rest of the run (once). </summary>
	public void AddBuffInfo(int characterBaseId, BuffInfo buff)
	{
		List<BuffInfo> list;
		// The list for a character is created on first use. Contains uses BuffInfo equality, so
		// adding the same buff twice stores it once.
		if (!buffs.TryGetValue(characterBaseId, out list))
		{
			buffs[characterBaseId] = list = new List<BuffInfo>();
		}
		if (!list.Contains(buff))
		{
			list.Add(buff);
		}
	}

	public void RemoveBuffInfo(int characterBaseId, BuffInfo buff)
	{
		List<BuffInfo> list;
		// An emptied list stays in the dictionary; Save writes it as an empty list.
		if (buffs.TryGetValue(characterBaseId, out list))
		{
			list.Remove(buff);
		}
	}

	public void AddDelayedTask(RogueLikeDelayedTaskInfo task)
	{
		delayedTasks.Add(task);
	}

	public void RemoveDelayedTask(RogueLikeDelayedTaskInfo task)
	{
		delayedTasks.Remove(task);
	}

	#endregion

	#region Load / Save

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		// Reset runs after base.Load, so the buffs dictionary is fresh before the entries below
		// are added. Positions, quests and tasks are then replaced by the lists that were read.
		Reset();
		level = reader.ReadInt32();
		seed = reader.ReadInt32();
		width = reader.ReadInt32();
		height = reader.ReadInt32();
		turnsCount = reader.ReadInt32();
		sinmeter = reader.ReadInt32();
		customGlobalBuffsId = reader.ReadInt32();
		tiles = reader.ReadArray2D<RogueLikeTileInfo>();
		positions = reader.ReadDict<ERogueLikePositionType, Vector2i>();
		quests = reader.ReadList<RogueLikeQuestInfo>();
		delayedTasks = reader.ReadList<RogueLikeDelayedTaskInfo>();
		// Reads a count followed by that many id/list pairs; a repeated id keeps the last list.
		for (int i = reader.ReadInt32(); i > 0; i--)
		{
			int characterBaseId = reader.ReadInt32();
			buffs[characterBaseId] = reader.ReadList<BuffInfo>();
		}
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(level);
		writer.Write(seed);
		writer.Write(width);
		writer.Write(height);
		writer.Write(turnsCount);
		writer.Write(sinmeter);
		writer.Write(customGlobalBuffsId);
		writer.Write(tiles);
		writer.Write(positions);
		writer.Write(quests);
		writer.Write(delayedTasks);
		// Writes a count, then key/list pairs. A null list is written as empty so Load can always
		// read one.
		writer.Write(buffs.Count);
		foreach (KeyValuePair<int, List<BuffInfo>> kvp in buffs)
		{
			writer.Write(kvp.Key);
			writer.Write(kvp.Value ?? new List<BuffInfo>());
		}
	}

	#endregion
}
