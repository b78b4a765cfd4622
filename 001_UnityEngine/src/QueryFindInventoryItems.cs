/*
 * Wraps a list of item slots as one query value.
 */
using System.Collections.Generic;

public struct QueryFindInventoryItems
{
    public List<ItemSlotInfo> slots;

    public QueryFindInventoryItems(List<ItemSlotInfo> slots)
    {
        this.slots = slots;
    }
}
