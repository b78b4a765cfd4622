/*
 * Stores a chest tile's lock flag and item list. Unlock only clears the flag, and Load/Save keep
 * the flag-then-items order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The chest of a tile: whether it is locked and the items inside. </summary>
public class RogueLikeTileChestInfo : AbstractLoadInfo
{
	public RogueLikeTileChestInfo()
	{
		items = new List<ItemInfo>();
	}

	[IgnoreDataMember]
	public override int actualVersion => 1;

	public bool isLocked { get; private set; }
	public List<ItemInfo> items { get; private set; }

	public void Update(ChestInfo chest)
	{
		isLocked = chest.isLocked;
		// Copies the chest's items into a new list, so later changes to the ChestInfo's list do
		// not reach the tile.
		items = new List<ItemInfo>(chest.items);
	}

	public void Unlock()
	{
		isLocked = false;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		isLocked = reader.ReadBoolean();
		items = reader.ReadList<ItemInfo>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(isLocked);
		writer.Write(items);
	}
}
