/// <summary>
/// Wraps a ShopItemElement with its integer Weight, so shop entries can be held as IRandomItem
/// values in a RandomList.
/// </summary>
public struct RandomShopItemElement : IRandomItem
{
    public ShopItemElement Element { get; private set; }
    public int Weight { get; private set; }

    public RandomShopItemElement(ShopItemElement element, int weight)
    {
        this.Element = element;
        this.Weight = weight;
    }
}
