/*
 * Describes one map tile: coordinates, room id, type, status and mark flags, plus one sub-record
 * for each event kind. The constructor creates all eight sub-records, so every tile carries them
 * whatever its type. Save writes the tile's own fields and then each part in the order of parts;
 * Load reads them back the same way. Type is stored as an int, while status and mark are stored as
 * one byte each.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> A saved tile of a rogue-like location: its place, kind, state and the data of its event. </summary>
public class RogueLikeTileInfo : AbstractLoadInfo
{
	/// <summary>
	/// Setup hands the tile to a caller-supplied filler together with the location entity and
	/// difficulty; a null delegate does nothing.
	/// </summary>
	public delegate void RogueLikeTileInfoSetupDelegate(RogueLikeTileInfo tile, LocationEntity locationEntity, RogueLikeDifficultyInfo difficulty);

	public RogueLikeTileInfo()
	{
		battle = new RogueLikeTileBattleInfo();
		chest = new RogueLikeTileChestInfo();
		shop = new RogueLikeTileShopInfo();
		camp = new RogueLikeTileCampInfo();
		altar = new RogueLikeTileAltarInfo();
		fountain = new RogueLikeTileFountainInfo();
		trap = new RogueLikeTileTrapInfo();
		randomEvent = new RogueLikeTileRandomEventInfo();
	}

	public RogueLikeTileInfo(int x, int y, int actRoomId, ERogueLikeTileType type, ERogueLikeTileStatus status, ERogueLikeTileMark mark) : this()
	{
		this.x = x;
		this.y = y;
		this.actRoomId = actRoomId;
		this.type = type;
		this.status = status;
		this.mark = mark;
	}

	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int x { get; private set; }
	public int y { get; private set; }
	public int actRoomId { get; private set; }
	public ERogueLikeTileType type { get; set; }
	public ERogueLikeTileStatus status { get; set; }
	public ERogueLikeTileMark mark { get; set; }

	public RogueLikeTileBattleInfo battle { get; private set; }
	public RogueLikeTileChestInfo chest { get; private set; }
	public RogueLikeTileShopInfo shop { get; private set; }
	public RogueLikeTileCampInfo camp { get; private set; }
	public RogueLikeTileAltarInfo altar { get; private set; }
	public RogueLikeTileFountainInfo fountain { get; private set; }
	public RogueLikeTileTrapInfo trap { get; private set; }
	public RogueLikeTileRandomEventInfo randomEvent { get; private set; }

	/// <summary>
	/// This array fixes the save layout of the parts. Reordering, adding or removing a part changes
	/// the byte format that Load expects.
	/// </summary>
	private IEnumerable<AbstractLoadInfo> parts => new AbstractLoadInfo[] { battle, chest, shop, camp, altar, fountain, trap, randomEvent };

	public void Setup(RogueLikeTileInfoSetupDelegate setup, LocationEntity locationEntity, RogueLikeDifficultyInfo difficulty)
	{
		if (setup != null)
		{
			setup(this, locationEntity, difficulty);
		}
	}

	public void AddMark(ERogueLikeTileMark value)
	{
		// Marks are bit flags: AddMark sets the given bits, and RemoveMark clears only those bits
		// while leaving the others.
		mark |= value;
	}

	public void RemoveMark(ERogueLikeTileMark value)
	{
		mark &= ~value;
	}

	/// <summary> A lone battle tile for starting a battle outside a location (debug). </summary>
	public static RogueLikeTileInfo CreateBattleDebug(int actRoomId, List<CharacterIdAndPlaceholder> enemyIds)
	{
		// Builds a tile at (0,0) that is already OPENED, has no mark and has no reward override.
		RogueLikeTileInfo tile = new RogueLikeTileInfo(0, 0, actRoomId, ERogueLikeTileType.BATTLE, ERogueLikeTileStatus.OPENED, ERogueLikeTileMark.NONE);
		tile.battle.Update(new TeamInfoTemplate(enemyIds), null);
		return tile;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		x = reader.ReadInt32();
		y = reader.ReadInt32();
		actRoomId = reader.ReadInt32();
		type = (ERogueLikeTileType)reader.ReadInt32();
		// Status and mark must fit in a byte, since that is all Save writes for them.
		status = (ERogueLikeTileStatus)reader.ReadByte();
		mark = (ERogueLikeTileMark)reader.ReadByte();
		foreach (AbstractLoadInfo part in parts)
		{
			part.Load(reader);
		}
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(x);
		writer.Write(y);
		writer.Write(actRoomId);
		writer.Write((int)type);
		writer.Write((byte)status);
		writer.Write((byte)mark);
		foreach (AbstractLoadInfo part in parts)
		{
			part.Save(writer);
		}
	}
}
