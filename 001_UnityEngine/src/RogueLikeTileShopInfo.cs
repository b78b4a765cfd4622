/*
 * Holds a shop tile's shop id and the goods still for sale. Load/Save keep the id-then-items
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The shop of a tile: its entity and the goods left on sale. </summary>
public class RogueLikeTileShopInfo : AbstractLoadInfo
{
	public RogueLikeTileShopInfo()
	{
		items = new List<ShopItemInfo>();
	}

	[IgnoreDataMember]
	public override int actualVersion => 1;

	public int shopId { get; private set; }
	public List<ShopItemInfo> items { get; private set; }

	public void Update(int shopId, ShopInfo tier1, ShopInfo tier2)
	{
		this.shopId = shopId;
		// The tier1 goods come first, then tier2, in a new list. Both tiers must be non-null.
		items = new List<ShopItemInfo>(tier1.items);
		items.AddRange(tier2.items);
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		shopId = reader.ReadInt32();
		items = reader.ReadList<ShopItemInfo>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(shopId);
		writer.Write(items);
	}
}
