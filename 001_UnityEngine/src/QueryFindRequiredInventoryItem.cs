/// <summary>
/// Pairs a slots query with a required item id and amount and a total amount. isReady holds when
/// the total reaches the requirement: required 3 with total 5 is ready, and so are equal counts.
/// </summary>
public struct QueryFindRequiredInventoryItem
{
    public QueryFindInventoryItems slotsQuery;
    public int requiredItemId;
    public uint requiredAmount;
    public uint totalAmount;

    public QueryFindRequiredInventoryItem(QueryFindInventoryItems slotsQuery, int requiredItemId, uint requiredAmount, uint totalAmount)
    {
        this.slotsQuery = slotsQuery;
        this.requiredItemId = requiredItemId;
        this.requiredAmount = requiredAmount;
        this.totalAmount = totalAmount;
    }

    public bool isReady { get { return requiredAmount <= totalAmount; } }
}
