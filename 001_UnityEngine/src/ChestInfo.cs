using System.Collections.Generic;

/// <summary> The content rolled for a chest: locked or not, and its items. </summary>
public class ChestInfo
{
	public ChestInfo(bool isLocked)
	{
		this.isLocked = isLocked;
		items = new List<ItemInfo>();
	}

	public static ChestInfo empty => new ChestInfo(false);

	public bool isLocked { get; private set; }
	public List<ItemInfo> items { get; private set; }

	public void AddItem(ItemInfo item)
	{
		items.Add(item);
	}
}
