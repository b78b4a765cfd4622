/// <summary>
/// Wraps a ChestWeightElement with an integer Weight so it can be stored as an IRandomItem, for
/// example in a RandomList.
/// </summary>
public struct RandomChestWeightElement : IRandomItem
{
    public ChestWeightElement Element { get; private set; }
    public int Weight { get; private set; }

    public RandomChestWeightElement(ChestWeightElement element, int weight)
    {
        Element = element;
        Weight = weight;
    }
}
