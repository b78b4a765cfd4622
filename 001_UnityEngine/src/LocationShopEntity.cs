/*
 * Describes a shop with a name key, an icon name and two tiers of offered items. Each offer has a
 * price (an item id and a cost), an amount and a weight, which defaults to 100.
 */
using System.IO;

public class LocationShopEntity : BaseEntity
{
    /// <summary>
    /// Both strings start empty because BinaryWriter.Write(string) throws on null.
    /// </summary>
    public LocationShopEntity() { NameLocaleKey = string.Empty; EventIconName = string.Empty; }

    public string NameLocaleKey { get; set; }
    public string EventIconName { get; set; }
    public ShopItemElement[] Tier1 { get; set; }
    public ShopItemElement[] Tier2 { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        NameLocaleKey = reader.ReadString();
        EventIconName = reader.ReadString();
        Tier1 = reader.ReadArray<ShopItemElement>();
        Tier2 = reader.ReadArray<ShopItemElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(NameLocaleKey);
        writer.Write(EventIconName);
        writer.Write(Tier1);
        writer.Write(Tier2);
    }
}

/// <summary>
/// Each price record is 8 bytes: an int item id and a uint cost.
/// </summary>
public class PriceItemElement : IBinarySerializable
{
    public PriceItemElement()
    {
    }

    public int ItemId { get; set; }
    public uint Cost { get; set; }

    public void Load(BinaryReader reader)
    {
        ItemId = reader.ReadInt32();
        Cost = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(ItemId);
        writer.Write(Cost);
    }
}

public class ShopItemElement : IBinarySerializable
{
    public ShopItemElement()
    {
        Weight = 100;
    }

    public PriceItemElement Price { get; set; }
    public uint Amount { get; set; }
    public int Weight { get; set; }

    /// <summary>
    /// Price goes through ReadSerializable here and WriteSerializable in Save, and the two must
    /// stay paired so the layout matches.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        Price = reader.ReadSerializable<PriceItemElement>();
        Amount = reader.ReadUInt32();
        Weight = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.WriteSerializable(Price);
        writer.Write(Amount);
        writer.Write(Weight);
    }
}
