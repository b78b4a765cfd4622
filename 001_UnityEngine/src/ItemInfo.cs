/*
 * Stores an item id and amount, written in binary after the base class fields. Load must read them
 * back in the same order: Int32, then UInt32. An id of 0 or below marks the entry as empty.
 */
using System.IO;
using System.Runtime.Serialization;

public class ItemInfo : AbstractLoadInfo {
    public ItemInfo() {
    }

    public ItemInfo(int itemId, uint amount) : this() {
        this.itemId = itemId;
        this.amount = amount;
    }

    [IgnoreDataMember]
    public override int actualVersion => 1;

    public int itemId { get; set; }
    public uint amount { get; set; }

    public override void Load(BinaryReader reader) {
        base.Load(reader);
        this.itemId = reader.ReadInt32();
        this.amount = reader.ReadUInt32();
    }

    public override void Save(BinaryWriter writer) {
        base.Save(writer);

        writer.Write(this.itemId);
        writer.Write(this.amount);
    }

    public bool isEmpty => this.itemId <= 0;

    public override string ToString() => $"itemId={this.itemId}, amount={this.amount}";
}
