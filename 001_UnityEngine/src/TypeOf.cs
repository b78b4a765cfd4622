/*
 * Caches the Type, name and assembly of each T in static readonly fields, computed once per T.
 */
using System;
using System.Reflection;

public static class TypeOf<T>
{
    public static readonly Type Raw = typeof(T);
    public static readonly String Name = Raw.Name;
    public static readonly Assembly Assembly = Raw.Assembly;
}
