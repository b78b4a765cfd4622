/// <summary>
/// Pairs a RewardWeightElement with an integer Weight so it can be stored in an IRandomItem
/// collection such as RandomList.
/// </summary>
public struct RandomRewardWeightElement : IRandomItem
{
    public RewardWeightElement Element { get; private set; }
    public int Weight { get; private set; }

    public RandomRewardWeightElement(RewardWeightElement element, int weight)
    {
        this.Element = element;
        this.Weight = weight;
    }
}
