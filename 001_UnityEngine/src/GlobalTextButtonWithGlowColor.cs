/*
 * Serializable preset tagged with a type, holding one gradient-text-with-button color set for each
 * state (normal, hover, pressed, disabled); empty leaves every field at its default.
 */
using UnityEngine;

using System;

[Serializable]
public struct GlobalTextButtonWithGlowColor
{
    public EGlobalTextButtonWithGlowColorType colorType;
    public GlobalGradientTextWithButtonColor normal;
    public GlobalGradientTextWithButtonColor hover;
    public GlobalGradientTextWithButtonColor pressed;
    public GlobalGradientTextWithButtonColor disabled;
    public static GlobalTextButtonWithGlowColor empty { get { return new GlobalTextButtonWithGlowColor(); } }
}
