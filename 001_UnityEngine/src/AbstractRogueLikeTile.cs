/*
 * Base behaviour for a tile's sprite. It holds greyscale, visibility, visited and colour state in
 * animatable values and, every LateUpdate, pushes greyscale, visibility and colour into the sprite
 * through a material property block. Awake finds the sprite if none was assigned, applies the
 * subclass's sorting order and optional random flip, and creates the property block that
 * LateUpdate uses. The state setters write both halves of a value, and the coroutine helpers
 * animate a value over time.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class AbstractRogueLikeTile : MonoBehaviour
{
	[SerializeField]
	protected SpriteRenderer icon;

	public readonly ConstantFloat stateGreyscale = new ConstantFloat(0f);

	public readonly ConstantFloat stateVisible = new ConstantFloat(1f);

	public readonly ConstantFloat stateVisited = new ConstantFloat(1f);

	public readonly ConstantColor stateColor = new ConstantColor(Color.white);

	protected MaterialPropertyBlock propBlock { get; private set; }

	protected RogueLikeTile owner { get; private set; }

	protected abstract int sortingOrder { get; }

	protected abstract bool flipAvailable { get; }

	protected virtual void Awake()
	{
		if (icon == null)
		{
			icon = GetComponentInChildren<SpriteRenderer>();
		}
		if (icon != null)
		{
			icon.sortingOrder = sortingOrder;
			// The flip is chosen once, in Awake, so a tile keeps the same facing for its lifetime;
			// subclasses that disallow flipping always get an unflipped sprite.
			icon.flipX = (flipAvailable ? RandomNeedFlip() : false);
		}
		if (propBlock == null)
		{
			propBlock = new MaterialPropertyBlock();
		}
	}

	protected virtual void OnDestroy()
	{
		owner = null;
	}

	protected virtual void LateUpdate()
	{
		UpdateSpriteElement(icon);
	}

	private void UpdateSpriteElement(SpriteRenderer sr)
	{
		if (sr != null)
		{
			Color color = stateColor.value;
			// Visibility scales the renderer's own alpha rather than replacing it. For example,
			// alpha 0.8 stays 0.8 when visible and becomes 0 when hidden, while sr.color itself is
			// left unchanged.
			color.a = sr.color.a * stateVisible.value;
			// Reading the renderer's current block first keeps any other properties already set on
			// it, so only greyscale, its multiplier and colour are overwritten.
			sr.GetPropertyBlock(propBlock);
			Greyscale.SetGreyscalePropertyBlock(propBlock, stateGreyscale.value);
			Greyscale.SetGreyscaleMultiplierPropertyBlock(propBlock, BuiltinSettingsController.RogueLikeTileGreyscaleMultiplier);
			Greyscale.SetColorPropertyBlock(propBlock, color);
			sr.SetPropertyBlock(propBlock);
		}
	}

	public virtual void SetupOwner(RogueLikeTile owner)
	{
		this.owner = owner;
	}

	public virtual void SetStateGreyscale(bool value)
	{
		float state = (value ? 1f : 0f);
		stateGreyscale.staticValue = state;
		stateGreyscale.dynamicValue = state;
	}

	public virtual void SetStateVisible(bool value)
	{
		float state = (value ? 1f : 0f);
		stateVisible.staticValue = state;
		stateVisible.dynamicValue = state;
	}

	public virtual void SetStateVisited(bool value)
	{
		float state = (value ? 1f : 0f);
		stateVisited.staticValue = state;
		stateVisited.dynamicValue = state;
	}

	protected bool RandomNeedFlip()
	{
		return Randomx.Range(0, 2) != 0;
	}

	/// <summary>
	/// Returns an enumerator that the caller must run as a coroutine; it moves the value from src
	/// to dest over duration.
	/// </summary>
	public IEnumerator FloatCoroutine(ConstantFloat value, float src, float dest, float duration)
	{
		return Enumerators.LerpCoroutine<float>(value, src, dest, duration, Mathf.Lerp);
	}

	public IEnumerator ColorCoroutine(ConstantColor value, Color src, Color dest, float duration)
	{
		return Enumerators.LerpCoroutine(value, src, dest, duration, (Func<Color, Color, float, Color>)Color.Lerp);
	}
}
