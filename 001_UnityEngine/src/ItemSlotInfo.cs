/// <summary>
/// Pairs a byte slot index with the inventory location that holds it.
/// </summary>
public struct ItemSlotInfo {
    public ItemSlotInfo(byte slotId, EInventoryLocation location) {
        this.slotId = slotId;
        this.location = location;
    }

    public byte slotId { get; set; }
    public EInventoryLocation location { get; set; }
}
