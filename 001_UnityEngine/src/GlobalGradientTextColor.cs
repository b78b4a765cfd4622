/*
 * Serializable gradient text color preset: type, gradient kind, top and bottom colors, a direction
 * flag, and an offset limited to -1.5 to 1.5.
 */
using UnityEngine;

using System;

[Serializable]
public struct GlobalGradientTextColor
{
	public EGlobalGradientTextColorType colorType;
	public TextGradient.Type gradientType;
	public Color top;
	public Color bottom;
	public Boolean backwards;
	[Range(-1.5f, 1.5f)] public Single offset;
	public static GlobalGradientTextColor empty { get { return new GlobalGradientTextColor(); } }
}
