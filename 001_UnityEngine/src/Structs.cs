/*
 * Groups inspector-editable references and values, such as sprites, transforms, colors and speeds,
 * into serializable value types for the game's components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As these are structs, assignment copies them, so changing an element read from an array or list
/// changes only the copy unless it is written back.
/// </summary>
[Serializable]
public struct GlobalGradientTextWithButtonColor
{
	public Color glowColor;
	public GlobalGradientTextColor textGradientColors;
}

[Serializable]
public struct ManagementWindowCraftItemIconItemState
{
	[SerializeField]
	public EManagementWindowCraftItemIconItemState state;
	[SerializeField]
	public ButtonSpritesSet spritesSet;
}

[Serializable]
public struct ParallaxObject
{
	[SerializeField]
	public Transform transform;
	[SerializeField]
	public Vector2 parallaxShift;
}

[Serializable]
public struct RandomTransformList
{
	[SerializeField]
	public string name;
	[SerializeField]
	public List<Transform> list;
}

[Serializable]
public struct RogueLikeTileCloudAssets
{
	[SerializeField]
	public Sprite farSprite;
	[SerializeField]
	public Sprite nearSprite;
}

[Serializable]
public struct RogueLikeTileEventSkinValue
{
	[SerializeField]
	public ELocationType locationType;
	[SerializeField]
	public Sprite sprite;
}

[Serializable]
public struct SpriteRendererGroupObject
{
	[SerializeField]
	public SpriteRenderer spriteRenderer;
	[SerializeField]
	public float speed;
}
