/*
 * Combines several required-item queries into one. It is ready only when the list is non-null and
 * every entry's isReady holds, so an empty list counts as ready.
 */
using System.Collections.Generic;

public struct QueryFindRequiredInventoryItems
{
    public List<QueryFindRequiredInventoryItem> list;
    public bool isReady;

    public QueryFindRequiredInventoryItems(List<QueryFindRequiredInventoryItem> list)
    {
        this.list = list;
        if (list != null)
        {
            isReady = true;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].isReady) continue;

                isReady = false;
                // A single unmet entry decides the result, so the scan stops there.
                break;
            }
        }
        else
        {
            isReady = false;
        }
    }

    /// <summary>
    /// Built from a null list, so isReady is false.
    /// </summary>
    public static QueryFindRequiredInventoryItems invalid { get { return new QueryFindRequiredInventoryItems(null); } }
}
