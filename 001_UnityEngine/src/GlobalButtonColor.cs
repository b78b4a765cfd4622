/*
 * Serializable per-state button colors tagged with a type; empty yields a struct with every field
 * at its default.
 */
using UnityEngine;

using System;

[Serializable]
public struct GlobalButtonColor
{
    public EGlobalButtonColorType colorType;
    public Color normal;
    public Color hover;
    public Color pressed;
    public Color disabled;
    public static GlobalButtonColor empty { get { return new GlobalButtonColor(); } }
}
