/*
 * Converts integers to Roman numerals and caches each result by number, so each value is built
 * only once. ToRomanRaw takes off the largest symbol or subtractive pair that fits and recurses on
 * the remainder.
 */
using System;
using System.Collections.Generic;

public static class TextUtils
{
    /// <summary>
    /// Grows with each distinct number requested and is never cleared.
    /// </summary>
    private static readonly Dictionary<int, string> cachedRomanStrings = new Dictionary<int, string>();

    public static string ToRoman(int number)
    {
        string result = null;
        // An out-of-range number throws before anything is cached, so it throws again on every
        // call.
        if (!TextUtils.cachedRomanStrings.TryGetValue(number, out result)) {
            result = TextUtils.ToRomanRaw(number);
            TextUtils.cachedRomanStrings.Add(number, result);
        }
        return result;
    }

    private static string ToRomanRaw(int number)
    {
        if ((number < 0) || (number > 3999)) {
            throw new ArgumentOutOfRangeException("insert value betwheen 1 and 3999");
        }
        // Zero ends the recursion, and it also makes ToRoman(0) return an empty string.
        if (number < 1) {
            return string.Empty;
        }
        // Worked example: 1994 takes M, leaving 994, which takes CM, then 94 takes XC and 4 takes
        // IV, giving MCMXCIV.
        if (number >= 1000) {
            return "M" + ToRomanRaw(number - 1000);
        }
        if (number >= 900) {
            return "CM" + ToRomanRaw(number - 900);
        }
        if (number >= 500) {
            return "D" + ToRomanRaw(number - 500);
        }
        if (number >= 400) {
            return "CD" + ToRomanRaw(number - 400);
        }
        if (number >= 100) {
            return "C" + ToRomanRaw(number - 100);
        }
        if (number >= 90) {
            return "XC" + ToRomanRaw(number - 90);
        }
        if (number >= 50) {
            return "L" + ToRomanRaw(number - 50);
        }
        if (number >= 40) {
            return "XL" + ToRomanRaw(number - 40);
        }
        if (number >= 10) {
            return "X" + ToRomanRaw(number - 10);
        }
        if (number >= 9) {
            return "IX" + ToRomanRaw(number - 9);
        }
        if (number >= 5) {
            return "V" + ToRomanRaw(number - 5);
        }
        if (number >= 4) {
            return "IV" + ToRomanRaw(number - 4);
        }
        if (number >= 1) {
            return "I" + ToRomanRaw(number - 1);
        }

        throw new ArgumentOutOfRangeException("something bad happened");
    }
}
