/// <summary>
/// Wraps a LocationRoomPrefabElement with an integer Weight so it can be held in a RandomList or in
/// any other collection of IRandomItem.
/// </summary>
public struct RandomLocationRoomPrefabElement : IRandomItem
{
    public LocationRoomPrefabElement Element { get; private set; }
    public int Weight { get; private set; }

    public RandomLocationRoomPrefabElement(LocationRoomPrefabElement element, int weight)
    {
        this.Element = element;
        this.Weight = weight;
    }
}
