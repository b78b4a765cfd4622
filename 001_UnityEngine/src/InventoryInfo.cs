/*
 * Holds a player inventory made of a five-slot backpack array and a cargo list, and handles
 * adding, removing, moving and looking up items in it. Every slot access goes through
 * GetArrayByLocation, which wraps either store in an IItemInfos adapter so the same code serves
 * both. Each change raises onItemChanged, and each change of amount also raises
 * onItemAddedOrRemoved and shows a tooltip. Load and Save persist both stores. Fix and isBroken
 * repair or detect wrong sizes. The Query methods collect matching slots and amounts so that the
 * RemoveItem overloads taking a query can consume them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

public class InventoryInfo : AbstractLoadInfo
{
    /// <summary>
    /// Exactly five slots are expected, and isBroken reports any other length. A null entry is an
    /// empty slot.
    /// </summary>
    public ItemInfo[] backpack;

    /// <summary>
    /// Raised with the slot index and location whenever a slot's content or amount changes.
    /// </summary>
    public Action<int, EInventoryLocation> onItemChanged;
    /// <summary>
    /// The third argument is a signed delta: positive for added amounts, negative for removed ones.
    /// </summary>
    public Action<int, EInventoryLocation, int> onItemAddedOrRemoved;


    /// <summary>
    /// Starts with five empty backpack slots and passes the new cargo list to Expand with 250, the
    /// count isBroken requires.
    /// </summary>
    public InventoryInfo()
    {
        backpack = new ItemInfo[5];
        cargo = new List<ItemInfo>();
        cargo.Expand(250);
    }

    /// <summary>
    /// IgnoreDataMember keeps the version out of data-contract serialization. Only the base Load
    /// and Save see it.
    /// </summary>
    [IgnoreDataMember]
    public override int actualVersion { get { return 1; } }
    public List<ItemInfo> cargo { get; private set; }
    /// <summary>
    /// True when either store is null or has a size other than 5 (backpack) or 250 (cargo). Fix is
    /// the repair path for that state.
    /// </summary>
    public bool isBroken { get { return cargo == null || cargo.Count != 250 || backpack == null || backpack.Length != 5; } }

    /// <summary>
    /// Must read in the same order Save writes: base data, then backpack, then cargo. Sizes come
    /// from the stream, so the result can be broken until Fix runs.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        backpack = reader.ReadArray<ItemInfo>();
        cargo = reader.ReadList<ItemInfo>(null);
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(backpack);
        writer.Write(cargo, null);
    }

    /// <summary>
    /// Seeds the backpack from the built-in default item list. Ids that are not items are skipped,
    /// and the bool from AddItem is ignored, so entries that do not fit are simply not added.
    /// </summary>
    public void Default()
    {
        for (int i = 0; i < BuiltinSettingsController.GamerInventoryDefaultItems.Length; ++i)
        {
            var element = BuiltinSettingsController.GamerInventoryDefaultItems[i];
            var itemId = element.ItemId;
            if (!GameDictionaries.isItem(itemId))
                continue;

            // Non-stackable items always get amount 1, whatever amount the settings entry gives.
            var amount = GameDictionaries.isStackableItem(itemId) ? element.Amount : 1;
            AddItem(itemId, amount, EInventoryLocation.BACKPACK);
        }
    }

    /// <summary>
    /// Restores valid state after loading: both stores become non-null, cargo goes through Expand
    /// with 250, and the backpack is brought to five slots. Non-empty backpack entries past the
    /// fifth are moved into cargo.
    /// </summary>
    public void Fix()
    {
        //гарантируем наличие и правильный размер массивов
        if (backpack == null)
            backpack = new ItemInfo[5];

        if (cargo == null)
            cargo = new List<ItemInfo>();

        cargo.Expand(250);

        //переносим все предметы, которые не вмещаются, в другие хранилища
        Fix(ref backpack, EInventoryLocation.BACKPACK, 5, EInventoryLocation.CARGO);
    }

    /// <summary>
    /// When the store is longer than srcLimit, each non-empty entry past the limit is moved to
    /// destLocation, and origin is then replaced by a copy of the first five entries. When it is
    /// shorter, Array.Resize pads it with null slots. Because the caller passes backpack by ref,
    /// both branches reassign the field itself.
    /// </summary>
    private void Fix(ref ItemInfo[] origin, EInventoryLocation srcLocation, int srcLimit, EInventoryLocation destLocation)
    {
        var arr = GetArrayByLocation(srcLocation);

        //если размер массива превышает лимит, то переносим все предметы за пределом лимита в другое хранилище
        if (arr.Count > srcLimit)
        {
            for (int i = srcLimit; i < arr.Count; ++i)
            {
                var item = arr[i];
                if (item == null || item.isEmpty)
                    continue;

                var destAdapter = GetArrayByLocation(destLocation);
                arr.Move(i, destAdapter);
            }

            var arrFixed = new ItemInfo[5];
            for (int i = 0; i < 5; ++i)
            {
                arrFixed[i] = arr[i];
            }

            origin = arrFixed;
        }

        //если размер массива меньше лимита, то расширяем его до лимита
        else if (arr.Count < srcLimit)
        {
            Array.Resize(ref origin, srcLimit);
        }
    }

    /// <summary>
    /// Tries every item even after a failure. It returns true if at least one was added, and false
    /// for null input or when none fit.
    /// </summary>
    public bool AddItems(List<ItemInfo> itemInfos)
    {
        if (itemInfos == null)
            return false;

        bool result = false;
        for (int i = 0; i < itemInfos.Count; ++i)
        {
            result |= AddItem(itemInfos[i]);
        }

        return result;
    }

    /// <summary>
    /// Cargo is tried first, and the backpack only when cargo rejects the item.
    /// </summary>
    public bool AddItem(ItemInfo itemInfo)
    {
        bool result = AddItem(itemInfo, EInventoryLocation.CARGO);
        if (result)
            return true;

        result = AddItem(itemInfo, EInventoryLocation.BACKPACK);
        if (result)
            return true;

        return false;
    }

    public bool AddItem(int itemId, uint amount, EInventoryLocation location)
    {
        return AddItem(new ItemInfo(itemId, amount), location);
    }

    public bool AddItem(ItemInfo itemInfo, EInventoryLocation location)
    {
        if (itemInfo == null) return false;
        // Zero amounts are rejected with a log entry, as are ids with no base item entity.
        if (itemInfo.amount <= 0) { logger.Error("[AddItem] item amount less then zero for itemId=" + itemInfo.itemId); return false; }

        var baseItemEntity = GameDictionaries.GetBaseItemEntityById(itemInfo.itemId);
        if (baseItemEntity == null) { logger.Error("[AddItem] itemEntity is null for itemId=" + itemInfo.itemId); return false; }

        // Stackable items merge into the first slot holding the same id, whatever amount it
        // already has, so a stack never opens a second slot while one exists.
        var array = GetArrayByLocation(location);

        //заменяем итем в локации, если сходится в стаке.
        if (GameDictionaries.isStackableItem(baseItemEntity.Id))
        {
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i] != null && array[i].itemId == itemInfo.itemId)
                {
                    array[i].amount += itemInfo.amount;
                    OnItemChanged(i, location);
                    OnItemAddedOrRemoved(i, location, (int)itemInfo.amount);
                    return true;
                }
            }
        }

        // Reached for non-stackable items or when no matching stack exists. The adapter's Add
        // reports the chosen slot, which then gets both events.
        int slotId;
        if (array.Add(itemInfo, out slotId))
        {
            OnItemChanged(slotId, location);
            OnItemAddedOrRemoved(slotId, location, (int)itemInfo.amount);
            return true;
        }

        return false;
    }

    public bool RemoveItem(ItemSlotInfo slotInfo, uint amount = 1)
    {
        return RemoveItem(slotInfo.slotId, slotInfo.location, amount);
    }

    /// <summary>
    /// Fails with a log entry for a zero amount, a slot index at or past the store size, or an
    /// empty slot.
    /// </summary>
    public bool RemoveItem(int slotId, EInventoryLocation location, uint amount = 1)
    {
        if (amount < 1) { logger.Error("[RemoveItem] amount must be more then zero"); return false; }

        var array = GetArrayByLocation(location);
        if (slotId >= array.Count) { logger.Error("[RemoveItem] item slotId must be less then location=" + location + " size (" + array.Count + ")"); return false; }
        if (array[slotId] == null) { logger.Error("[RemoveItem] item in slotId=" + slotId + ", location=" + location + " is null"); return false; }

        if (GameDictionaries.isStackableItem(array[slotId].itemId))
        {
            // Stackable removal is clamped to what the slot holds. Example: slot 3 holds 10 and 15
            // is asked, so the event reports -10 and the slot becomes null.
            if (amount > array[slotId].amount)
                amount = array[slotId].amount;

            // The removal event fires before the slot changes, and onItemChanged fires after it.
            OnItemAddedOrRemoved(slotId, location, -(int)amount);

            array[slotId].amount -= amount;
            if (array[slotId].amount <= 0)
                array[slotId] = null;

            OnItemChanged(slotId, location);
            return true;
        }
        else
        {
            // Non-stackable items ignore the requested amount and clear the whole slot.
            OnItemAddedOrRemoved(slotId, location, -(int)array[slotId].amount);

            array[slotId] = null;
            OnItemChanged(slotId, location);
            return true;
        }
    }

    /// <summary>
    /// Moves one slot's item to another slot, in the same or a different location. It returns false
    /// for bad indices, an empty source, or a destination past the end that cannot be expanded.
    /// </summary>
    public bool ReplaceItem(int srcSlotId, EInventoryLocation srcLocation, int destSlotId, EInventoryLocation destLocation)
    {
        var srcInfos = GetArrayByLocation(srcLocation);
        if (srcInfos == null || srcSlotId < 0 || srcSlotId >= srcInfos.Count)
        {
            return false;
        }

        var destInfos = GetArrayByLocation(destLocation);
        if (destInfos == null || destSlotId < 0)
        {
            return false;
        }

        // A destination past the end grows the store to destSlotId + 1 when the adapter allows it.
        if (destSlotId >= destInfos.Count)
        {
            if (destInfos.CanExpand)
                destInfos.Expand(destSlotId + 1);
            else
                return false;
        }

        var srcItem = srcInfos[srcSlotId];
        if (srcItem == null || srcItem.isEmpty)
        {
            //операция бесполезна, так как в перемещаемом итеме нет ничего
            return false;
        }

        // There are three cases: same stackable id in a different slot merges the amounts into the
        // destination; an occupied destination swaps the two items; an empty destination places
        // the item in the first empty slot.
        var destItem = destInfos[destSlotId];

        //если идет попытка переместить атак в ровно такой же стак, то перемещаем атом к атом
        if (srcItem != null && destItem != null && srcItem != destItem && srcItem.itemId == destItem.itemId && GameDictionaries.isStackableItem(srcItem.itemId))
        {
            // The merge leaves the total unchanged, so only onItemChanged fires for the two slots.
            destInfos[destSlotId].amount += srcItem.amount;
            srcInfos[srcSlotId] = null;

            OnItemChanged(srcSlotId, srcLocation);
            OnItemChanged(destSlotId, destLocation);
        }
        //если идет попытка замены, то меняются местами итемы
        else if (destItem != null)
        {
            srcInfos[srcSlotId] = destInfos[destSlotId];
            destInfos[destSlotId] = srcItem; //srcItem не может быть null в этом случае

            OnItemChanged(srcSlotId, srcLocation);
            OnItemChanged(destSlotId, destLocation);
            return true;
        }
        //если слот назначения пустой, то размещаем предмет на одном из пустых мест
        else
        {
            // The item lands in the first empty index, not necessarily destSlotId. Within one
            // location this is refused unless that index is below the source. Example: source 2,
            // first empty 1 is allowed; first empty 4 returns false.
            int destSlot = destInfos.GetEmptyIndex();
            if (destSlot == -1)
                return false;

            //защита от дюпа: исключает ситуацию когда в слот назначения будет вложен итем
            //а после этого в слот назначения (будучи пустым) будет вложен недостающий итем
            if (srcLocation == destLocation && destSlot >= srcSlotId)
                return false;

            destInfos[destSlot] = srcItem;
            srcInfos[srcSlotId] = null;

            OnItemChanged(srcSlotId, srcLocation);
            OnItemChanged(destSlot, destLocation);
            return true;
        }

        return true;
    }

    /// <summary>
    /// No bounds or null checks are made; the write is direct and always raises onItemChanged.
    /// </summary>
    public void SetItemBySlot(int slotId, EInventoryLocation location, ItemInfo item)
    {
        var array = GetArrayByLocation(location);
        array[slotId] = item;

        OnItemChanged(slotId, location);
    }

    public ItemInfo GetItemBySlot(ItemSlotInfo slotInfo)
    {
        return GetItemBySlot(slotInfo.slotId, slotInfo.location);
    }

    public ItemInfo GetItemBySlot(int slotId, EInventoryLocation location)
    {
        var array = GetArrayByLocation(location);
        return array[slotId];
    }

    /// <summary>
    /// Returns the first slot with the id, searching the locations in the order given and each
    /// store by index. It returns null when there is no match or no locations.
    /// </summary>
    public ItemInfo GetItemById(int itemId, params EInventoryLocation[] locations)
    {
        for (int j = 0; j < locations.Length; ++j)
        {
            var array = GetArrayByLocation(locations[j]);
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i] != null && array[i].itemId == itemId)
                    return array[i];
            }
        }

        return null;
    }

    /// <summary>
    /// slotId stays 0 when false is returned, so callers must check the result.
    /// </summary>
    public bool GetEmptyItemSlot(EInventoryLocation location, out byte slotId)
    {
        slotId = 0;

        var infos = GetArrayByLocation(location);
        int checkedSlotId = infos.GetEmptyIndex();
        if (checkedSlotId > -1)
        {
            slotId = (byte)checkedSlotId;
            return true;
        }

        return false;
    }

    public bool ContainsItem(int itemId, params EInventoryLocation[] locations)
    {
        return GetItemById(itemId, locations) != null;
    }

    /// <summary>
    /// Builds a new adapter over the current backpack array or cargo list on each call. Any other
    /// location throws.
    /// </summary>
    public IItemInfos<ItemInfo> GetArrayByLocation(EInventoryLocation location)
    {
        switch (location)
        {
            case EInventoryLocation.BACKPACK: return new ArrayItemInfos(backpack);
            case EInventoryLocation.CARGO: return new ListItemInfos(cargo);
        }

        throw new Exception("unknown location type " + location);
    }

    // запись в инвентарь данных с сервера.
    public void Apply(List<ItemInfo> inventoryChanges)
    {
        // Overwrites the backpack slot by slot from server data: entry i goes to slot i. Invalid
        // ids, zero amounts and slots beyond the list become null. Cargo is not touched, and
        // inventoryChanges must not be null.
        for (int i = 0; i < backpack.Length; ++i)
        {
            if (i < inventoryChanges.Count)
            {
                if (GameDictionaries.isItem(inventoryChanges[i].itemId) && inventoryChanges[i].amount > 0)
                {
                    backpack[i] = new ItemInfo(inventoryChanges[i].itemId, inventoryChanges[i].amount);
                }
                else
                {
                    backpack[i] = null;
                }
            }
            else
                backpack[i] = null;
        }
    }

    private void OnItemChanged(int slotId, EInventoryLocation location)
    {
        if (onItemChanged != null)
            onItemChanged(slotId, location);
    }

    /// <summary>
    /// The tooltip is shown even when no handler is attached.
    /// </summary>
    private void OnItemAddedOrRemoved(int slotId, EInventoryLocation location, int amount)
    {
        if (onItemAddedOrRemoved != null)
            onItemAddedOrRemoved(slotId, location, amount);

        GlobalTooltipsController.ShowItemChangeTooltip(slotId, location, amount);
    }

    /// <summary>
    /// Collects every slot holding itemId, ordered by location as given and then by slot index.
    /// </summary>
    public QueryFindInventoryItems QueryFindInventoryItems(int itemId, params EInventoryLocation[] locations)
    {
        var slots = new List<ItemSlotInfo>();

        for (int i = 0; i < locations.Length; ++i)
        {
            var location = locations[i];
            var array = GetArrayByLocation(location);
            for (byte slotId = 0; slotId < array.Count; ++slotId)
            {
                var item = array[slotId];
                if (item == null || item.itemId != itemId)
                    continue;

                slots.Add(new ItemSlotInfo(slotId, location));
            }
        }

        return new QueryFindInventoryItems(slots);
    }

    /// <summary>
    /// Sums the amounts across the matching slots. Example: stacks of 3 and 4 give totalAmount 7,
    /// which is passed with requiredAmount to the query.
    /// </summary>
    public QueryFindRequiredInventoryItem QueryFindRequiredInventoryItem(int itemId, uint requiredAmount, params EInventoryLocation[] locations)
    {
        var slotsQuery = QueryFindInventoryItems(itemId, locations);
        uint totalAmount = 0;
        for (int i = 0; i < slotsQuery.slots.Count; ++i)
        {
            var item = GetItemBySlot(slotsQuery.slots[i]);
            totalAmount += item.amount;

        }

        var query = new QueryFindRequiredInventoryItem(slotsQuery, itemId, requiredAmount, totalAmount);
        return query;
    }

    /// <summary>
    /// Builds one required-item query per element, in the element order.
    /// </summary>
    public QueryFindRequiredInventoryItems QueryFindRequiredInventoryItems(ItemElement[] items, params EInventoryLocation[] locations)
    {
        var list = new List<QueryFindRequiredInventoryItem>();

        for (int i = 0; i < items.Length; ++i)
        {
            var queryRequiredInventoryItem = QueryFindRequiredInventoryItem(items[i].ItemId, items[i].Amount, locations);
            list.Add(queryRequiredInventoryItem);
        }

        var querys = new QueryFindRequiredInventoryItems(list);
        return querys;
    }

    /// <summary>
    /// Empties every slot in the query through GamerController.gamer.inventoryInfo. Slots that are
    /// already empty are skipped, and the result is always true.
    /// </summary>
    public bool RemoveItem(QueryFindInventoryItems query)
    {
        var slots = query.slots;
        for (int i = 0; i < slots.Count; ++i)
        {
            var slot = slots[i];

            var item = GamerController.gamer.inventoryInfo.GetItemBySlot(slot);
            if (item == null)
                continue;

            GamerController.gamer.inventoryInfo.RemoveItem(slot, item.amount);
        }

        return true;
    }

    /// <summary>
    /// Takes the required amount greedily in slot order through
    /// GamerController.gamer.inventoryInfo. Example: required 5 over stacks of 3 and 4 removes 3,
    /// then 2, leaving 2. The result is false only when the query is not ready.
    /// </summary>
    public bool RemoveItem(QueryFindRequiredInventoryItem query)
    {
        if (!query.isReady)
            return false;

        var slots = query.slotsQuery.slots;
        uint requiredAmount = query.requiredAmount;

        for (int i = 0; i < slots.Count; ++i)
        {
            var slot = slots[i];

            var item = GamerController.gamer.inventoryInfo.GetItemBySlot(slot);
            if (item == null)
                continue;

            uint removeAmount = item.amount >= requiredAmount ? requiredAmount : item.amount;
            bool isRemoved = GamerController.gamer.inventoryInfo.RemoveItem(slot, removeAmount);
            if (isRemoved == true)
                requiredAmount -= removeAmount;

            if (requiredAmount == 0)
                break;
        }

        return true;
    }

}
