/*
 * Holds a list of ItemInfo rewards, read and written through list helpers. AddReward merges a
 * stackable item into an existing entry with the same id by adding the amounts, and appends other
 * valid items as new entries. It silently drops null entries, ids of 0 or below, and ids the game
 * dictionaries do not know as items.
 */
using System.Collections.Generic;
using System.IO;

public class RewardsInfo : IBinarySerializable {
    public RewardsInfo() {
    }

    public RewardsInfo(List<ItemInfo> items) {
        this.items = items;
    }
    
    public List<ItemInfo> items { get; private set; }
    
    public virtual void Load(BinaryReader reader) {
        this.items = reader.ReadList<ItemInfo>();
    }

    public virtual void Save(BinaryWriter writer) {
        writer.Write(this.items);
    }

    /// <summary>
    /// Empties the list but keeps the list object. When there is no list, nothing happens.
    /// </summary>
    public void Clear() {
        if (this.items != null) {
            this.items.Clear();
        }
    }

    public void AddReward(List<ItemInfo> list) {
        if (list == null) {
            return;
        }

        for (int i = 0; i < list.Count; i++) {
            var itemInfo = list[i];
            if (itemInfo == null) {
                continue;
            }

            this.AddReward(itemInfo);
        }
    }
    
    public void AddReward(int itemId, uint amount) {
        this.AddReward(new ItemInfo(itemId, amount));
    }
    
    /// <summary>
    /// For example, if items holds id 5 with amount 2, adding a stackable id 5 with amount 3 leaves
    /// one entry with amount 5. A non-stackable id 5 would add a second entry. When appended, the
    /// given ItemInfo itself is stored, not a copy.
    /// </summary>
    public void AddReward(ItemInfo itemInfo) {
        if (itemInfo == null) {
            return;
        }
        
        if (this.items == null) {
            this.items = new List<ItemInfo>();
        }

        if (itemInfo.itemId > 0 && GameDictionaries.isItem(itemInfo.itemId)) {
            for (int i = 0; i < this.items.Count; i++) {
                if (GameDictionaries.isStackableItem(itemInfo.itemId) && this.items[i].itemId == itemInfo.itemId) {
                    this.items[i].amount += itemInfo.amount;
                    return;
                }
            }

            this.items.Add(itemInfo);
        }
    }
}
