/*
 * Formats sequences and dictionaries as bracketed, comma-separated text such as [1,2,3] or
 * [a=1,b=2]. Both methods reuse one shared StringBuilder, which each call resets before writing.
 */
using System.Collections.Generic;
using System.Text;

public static class ArrayUtils
{
    /// <summary>
    /// Both methods share this buffer, so a call that starts while another is still appending would
    /// reset the text being built.
    /// </summary>
    private static readonly StringBuilder sb = new StringBuilder();

    public static string ToString<T>(IEnumerable<T> list)
    {
        sb.Length = 0;
        sb.Append('[');
        foreach (var item in list) {
            sb.Append(item);
            sb.Append(',');
        }
        // Removes the trailing comma. A length of 1 means only '[' was written, so an empty input
        // gives [].
        if (sb.Length > 1) {
            sb.Length = sb.Length - 1;
        }
        sb.Append(']');
        return sb.ToString();
    }

    public static string ToString<KEY, VALUE>(Dictionary<KEY, VALUE> dict)
    {
        sb.Length = 0;
        sb.Append('[');
        foreach (var key in dict.Keys) {
            var value = dict[key];
            sb.Append(key);
            sb.Append('=');
            sb.Append(value);
            sb.Append(',');
        }
        if (sb.Length > 1) {
            sb.Length = sb.Length - 1;
        }
        sb.Append(']');
        return sb.ToString();
    }
}
