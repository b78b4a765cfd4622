/*
 * Keeps one integer counter per EBattleCounterType for a battle. Awake seeds every enum value with
 * zero. Increase only adds positive amounts; zero or negative values change nothing and return the
 * current count. GetCounters returns the live dictionary, so callers share the same instance.
 */
using UnityEngine;

public class BattleCountersController : MonoBehaviour
{
    private System.Collections.Generic.Dictionary<EBattleCounterType, int> counters = new System.Collections.Generic.Dictionary<EBattleCounterType, int>();
    
    public System.Collections.Generic.Dictionary<EBattleCounterType, int> GetCounters()
    {
        return this.counters;
    }

    private void Awake()
    {
        EBattleCounterType[] values = (EBattleCounterType[]) System.Enum.GetValues(typeof (EBattleCounterType));
        for (int index = 0; index < values.Length; ++index)
        {
            if (!this.counters.ContainsKey(values[index]))
                this.counters.Add(values[index], 0);
            else
                this.counters[values[index]] = 0;
        }
    }

    public int Increment(EBattleCounterType type)
    {
        return this.Increase(type, 1);
    }

    public int Increase(EBattleCounterType type, int value)
    {
        if (value > 0)
        {
            if (!this.counters.ContainsKey(type))
                this.counters.Add(type, value);
            else
                this.counters[type] += value;
            // Example: with a counter at 3, Increase(type, 2) returns 5, while Increase(type, -1)
            // returns 3 unchanged.
            return this.counters[type];
        }
        return this.GetCounter(type);
    }

    public int GetCounter(EBattleCounterType type)
    {
        return this.counters.ContainsKey(type) ? this.counters[type] : 0;
    }
}
