/*
 * Holds a pair of integers, min and max. Inside and Between pass them to Mathx, and ToString
 * prints them as min:max, for example "2:7".
 */
using System;

public struct IntRange
{
    public int min;
    public int max;

    public IntRange(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public Boolean Inside(int value)
    {
        return Mathx.Inside(value, this.min, this.max);
    }

    public Boolean Between(int value)
    {
        return Mathx.Between(value, this.min, this.max);
    }

    public override string ToString()
    {
        return this.min + ":" + this.max;
    }
}
