using System;
using UnityEngine;

/// <summary> The sprites of a button's states (see CustomUIExtensions.CopySprites). </summary>
[Serializable]
public struct ButtonSpritesSet
{
	public Sprite normal;
	public Sprite hover;
	public Sprite pressed;
	public Sprite disabled;

	public ButtonSpritesSet(Sprite normal, Sprite hover, Sprite pressed, Sprite disabled)
	{
		this.normal = normal;
		this.hover = hover;
		this.pressed = pressed;
		this.disabled = disabled;
	}
}
