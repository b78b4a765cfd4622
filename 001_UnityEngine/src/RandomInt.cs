/// <summary>
/// Pairs an integer Value with an integer Weight as an IRandomItem entry.
/// </summary>
public struct RandomInt : IRandomItem
{
    public int Value { get; private set; }
    public int Weight { get; private set; }

    public RandomInt(int value, int weight)
    {
        this.Value = value;
        this.Weight = weight;
    }
}
