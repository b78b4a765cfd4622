/*
 * Serializable pair of a grid offset and sprite for inspector editing.
 */
using System;
using UnityEngine;

[Serializable]
public class RogueLikeArrowAssets
{
	public Vector2i offset;

	public Sprite sprite;
}
