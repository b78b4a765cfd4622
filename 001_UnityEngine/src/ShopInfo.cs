using System.Collections.Generic;

/// <summary> The goods rolled for a shop tier. </summary>
public class ShopInfo
{
	public ShopInfo()
	{
		items = new List<ShopItemInfo>();
	}

	public static ShopInfo empty => new ShopInfo();

	public List<ShopItemInfo> items { get; private set; }

	public void AddItem(ShopItemInfo item)
	{
		items.Add(item);
	}
}
