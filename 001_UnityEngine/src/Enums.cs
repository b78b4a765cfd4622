/*
 * Parses a string into T without throwing. Any failure inside Enum.Parse, including null or
 * unknown text, returns false and sets result to default(T).
 */
using System;

public static class Enums
{
    public static Boolean TryParse<T>(String text, out T result)
        where T : struct
    {
        try
        {
            object parsed = Enum.Parse(typeof(T), text);
            if (parsed == null || !(parsed is T))
            {
                result = default(T);
                return false;
            }
            result = (T)parsed;
            return true;
        }
        catch
        {
            result = default(T);
            return false;
        }
    }
}
