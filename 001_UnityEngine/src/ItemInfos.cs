using System;
using System.Collections.Generic;

/// <summary>
/// Holds items in a fixed-size array where a null element marks an empty slot; Add fills those
/// slots and never resizes the array.
/// </summary>
public class ArrayItemInfos : IItemInfos<ItemInfo> {
    public ArrayItemInfos(ItemInfo[] array) {
        this.array = array;
    }

    public ItemInfo[] array { get; private set; }

    public ItemInfo this[int index] {
        get => this.array[index];
        set => this.array[index] = value;
    }

    public int Count => this.array.Length;

    public bool IsFull => true;
    public bool CanExpand => false;

    /// <summary>
    /// Always throws, since a fixed array cannot grow.
    /// </summary>
    public void Expand(int index) {
        throw new Exception("unsupported method");
    }

    /// <summary>
    /// Linear scan for the first null slot; returns -1 when every slot is occupied, which Add
    /// treats as failure.
    /// </summary>
    public int GetEmptyIndex() {
        for (int i = 0; i < this.array.Length; i++) {
            if (this.array[i] == null) {
                return i;
            }
        }

        return -1;
    }

    public bool Add(ItemInfo item) {
        int index;
        return this.Add(item, out index);
    }

    /// <summary>
    /// Places the item in the lowest free slot and reports that slot through index; e.g. with slots
    /// [a, null, b] the item lands at 1. With no free slot, index is -1 and false is returned.
    /// </summary>
    public bool Add(ItemInfo item, out int index) {
        var i = this.GetEmptyIndex();
        if (i > -1) {
            this.array[i] = item;
            index = i;

            return true;
        }

        index = -1;
        return false;
    }

    /// <summary>
    /// The source slot is cleared only after dest.Add succeeds, so a rejected move leaves the item
    /// where it was; an out-of-range index or an empty slot returns false without touching dest.
    /// </summary>
    public bool Move(int index, IItemInfos<ItemInfo> dest) {
        if (index > -1 && index < this.array.Length && this.array[index] != null && !dest.IsFull) {
            var itemInfo = this.array[index];
            if (!dest.Add(itemInfo)) {
                return false;
            }
            this.array[index] = null;
            return true;
        }

        return false;
    }
}

/// <summary>
/// Same null-slot storage as the array version, but over a List.
/// </summary>
public class ListItemInfos : IItemInfos<ItemInfo> {
    public ListItemInfos(List<ItemInfo> list) {
        this.list = list;
    }

    public List<ItemInfo> list { get; private set; }

    public ItemInfo this[int index] {
        get => this.list[index];
        set {
            this.list[index] = value;
        }
    }

    public int Count => this.list.Count;

    public bool IsFull => false;
    public bool CanExpand => false;

    /// <summary>
    /// Pads the list with nulls until Count equals index; e.g. Count 3 and Expand(5) appends two
    /// nulls. An index at or below Count changes nothing.
    /// </summary>
    public void Expand(int index) {
        if (index > this.list.Count) {
            for (int i = this.list.Count; i < index; i++) {
                this.list.Add(null);
            }
        }
    }

    public int GetEmptyIndex() {
        for (int i = 0; i < this.list.Count; i++) {
            if (this.list[i] == null) {
                return i;
            }
        }

        return -1;
    }

    public bool Add(ItemInfo item) {
        int index;
        return this.Add(item, out index);
    }

    /// <summary>
    /// Only reuses existing null entries and never appends, so a list with no null entries rejects
    /// every item until Expand adds some.
    /// </summary>
    public bool Add(ItemInfo item, out int index) {
        var i = this.GetEmptyIndex();
        if (i > -1) {
            this.list[i] = item;
            index = i;

            return true;
        }

        index = -1;
        return false;
    }

    /// <summary>
    /// Same check, add, then clear order as the array version.
    /// </summary>
    public bool Move(int index, IItemInfos<ItemInfo> dest) {
        if (index > -1 && index < this.list.Count && this.list[index] != null && !dest.IsFull) {
            var itemInfo = this.list[index];
            if (!dest.Add(itemInfo)) {
                return false;
            }
            this.list[index] = null;
            return true;
        }

        return false;
    }
}
