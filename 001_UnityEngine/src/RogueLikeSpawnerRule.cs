/*
 * Holds a capped pool of tile types and hands them out at random. Add puts in as much of a count
 * as still fits under the limit, and AddToEnd fills all remaining room with one type. Dequeue
 * draws a type weighted by the count left for each type and lowers that count. The running total
 * only grows, so spent or decreased counts never free room for later Adds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeSpawnerRule
{
    /// <summary>
    /// Static scratch list shared by every instance and refilled on each Dequeue.
    /// </summary>
    private static List<ERogueLikeTileType> tempCounters = new List<ERogueLikeTileType>();

    private int current;

    private int limit;

    private readonly Dictionary<ERogueLikeTileType, int> counters = new Dictionary<ERogueLikeTileType, int>();

    public RogueLikeSpawnerRule(int limit)
    {
        current = 0;
        this.limit = limit;
    }

    public void Add(ERogueLikeTileType type, int count)
    {
        // Example: limit 10, current 7, Add(BATTLE, 5) adds min(3, 5) = 3 and current becomes 10.
        // Any later Add yields 0 and is ignored, as is a count of zero or less.
        int minAmount = Mathf.Min(limit - current, count);
        if (minAmount > 0)
        {
            if (!counters.ContainsKey(type))
            {
                counters.Add(type, minAmount);
            }
            else
            {
                counters[type] += minAmount;
            }
            current += minAmount;
        }
    }

    public void AddToEnd(ERogueLikeTileType type)
    {
        Add(type, int.MaxValue);
    }

    public bool IsEnough(ERogueLikeTileType type)
    {
        return counters.ContainsKey(type) && (counters[type] > 0);
    }

    public ERogueLikeTileType Dequeue()
    {
        tempCounters.Clear();
        foreach (var keyValue in counters)
        {
            // Each type goes in once per unit it has left, so BATTLE 3 and CHEST 1 give BATTLE a 3
            // in 4 chance.
            for (int i = 0; i < keyValue.Value; i++)
            {
                tempCounters.Add(keyValue.Key);
            }
        }
        ERogueLikeTileType type = tempCounters.Random();
        if (counters.ContainsKey(type) && (counters[type] > 0))
        {
            counters[type] -= 1;
        }
        return type;
    }

    /// <summary>
    /// Can push a count below zero. Dequeue then adds no entries for it. Returns the new count, or
    /// 0 for a type never added.
    /// </summary>
    public int Decrease(ERogueLikeTileType type)
    {
        if (counters.ContainsKey(type))
        {
            counters[type] -= 1;
            return counters[type];
        }
        return 0;
    }
}
