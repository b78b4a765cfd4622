using System;
using UnityEngine;

/// <summary> A place on the world map: hovered (the HUD shows its name above it) and used (clicked). </summary>
public abstract class AbstractWorldMapLocation : MonoBehaviour
{
	private static readonly Vector3 TOOLTIP_OFFSET = new Vector3(0f, 1.5f, 0f);

	public Action onHoverEnter;
	public Action onHoverExit;
	public Action onDestroyed;

	public abstract bool isAvailable { get; }

	public Vector3 tooltipPosition { get { return transform.position + TOOLTIP_OFFSET; } }

	public abstract string GetLocaleKey();

	public abstract void Use();

	protected virtual void OnDestroy()
	{
		if (onDestroyed != null)
		{
			onDestroyed();
		}
		onHoverEnter = null;
		onHoverExit = null;
		onDestroyed = null;
	}

	private void OnMouseEnter()
	{
		if (onHoverEnter != null)
		{
			onHoverEnter();
		}
	}

	private void OnMouseExit()
	{
		if (onHoverExit != null)
		{
			onHoverExit();
		}
	}

	private void OnMouseUpAsButton()
	{
		Use();
	}
}
