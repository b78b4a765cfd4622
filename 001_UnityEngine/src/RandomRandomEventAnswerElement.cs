/// <summary>
/// Wraps a RandomEventAnswerElement, exposed as Value, with an integer Weight so it can serve as an
/// IRandomItem.
/// </summary>
public struct RandomRandomEventAnswerElement : IRandomItem
{
    public RandomEventAnswerElement Value { get; private set; }
    public int Weight { get; private set; }

    public RandomRandomEventAnswerElement(RandomEventAnswerElement value, int weight)
    {
        this.Value = value;
        this.Weight = weight;
    }
}
