/// <summary>
/// Pairs an Ability with an integer Weight to serve as an IRandomItem entry.
/// </summary>
public struct RandomAbility : IRandomItem
{
    public Ability Value { get; private set; }
    public int Weight { get; private set; }

    public RandomAbility(Ability value, int weight)
    {
        this.Value = value;
        this.Weight = weight;
    }
}
