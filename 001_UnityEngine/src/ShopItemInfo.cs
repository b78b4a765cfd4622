/*
 * Shop entry holding an item id, an amount and a total price, with binary save and load. When
 * built from a ShopItemElement, the price is unit cost times amount, so a cost of 10 and an amount
 * of 3 give 30.
 */
using System.IO;

public class ShopItemInfo : IBinarySerializable {
    public int   itemId { get; set; }
    public uint  amount { get; set; }
    public uint  price  { get; set; }

    public ShopItemInfo() {
        
    }

    public ShopItemInfo(ShopItemElement element) : this(element.Price.ItemId, element.Amount, element.Price.Cost * element.Amount) {
        
    }

    public ShopItemInfo(int itemId, uint amount, uint price) {
        this.itemId = itemId;
        this.amount = amount;
        this.price  = price;
    }

    /// <summary>
    /// Reads the fields in the same order Save writes them: an Int32 id, then a UInt32 amount and a
    /// UInt32 price, 12 bytes in all.
    /// </summary>
    public void Load(BinaryReader reader) {
        itemId = reader.ReadInt32();
        amount = reader.ReadUInt32();
        price  = reader.ReadUInt32();
    }

    public void Save(BinaryWriter writer) {
        writer.Write(itemId);
        writer.Write(amount);
        writer.Write(price);
    }

    /// <summary>
    /// An id of zero or below marks the entry as empty.
    /// </summary>
    public bool isEmpty { get { return (itemId <= 0); } }

    public override string ToString() {
        return "itemId=" + itemId + ", amount=" + amount + ", price=" + price;
    }
}
