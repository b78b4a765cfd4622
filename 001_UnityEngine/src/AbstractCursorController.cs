using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AbstractCursorController< T > : MonoBehaviour where T : Component
{
	/// <summary>
	/// Fixed buffer for the non-allocating raycast, so at most 10 hits per frame are seen and any
	/// further colliders are ignored.
	/// </summary>
	private readonly RaycastHit2D[] hits = new RaycastHit2D[ 10 ];
	private	int hitsCount = 0;

	private static Comparison< RaycastHit2D > mt;
	private List< RaycastHit2D > sortedHits = new List<RaycastHit2D>();

	private void Update()
	{
		// mb do not detect coliders if mouse is over gui
		if ( UniversalInput.IsPointerOverGameObject() )
		{
			// While the pointer is over GUI, the hovered target is exited and the frame ends
			// early, so neither hover-stay nor click callbacks run.
			if ( prevHovered != null )
			{
				OnHoverExit( prevHovered );
				prevHovered = null;
			}
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay( UniversalInput.mousePosition );

		hitsCount = Physics2D.RaycastNonAlloc( ray.origin, ray.direction, hits );

		sortedHits.Clear();
		for ( int i = 0; i < hitsCount; i++ )
		{
			sortedHits.Add( hits[ i ] );
		}
		// Sorted nearest first, so the loop below picks the closest collider that carries a T.
		sortedHits.Sort( Physics2DUtils.SortByDistance );

		T currHovered = null;

		for ( int i = 0; i < sortedHits.Count; i++ )
		{
			T newCurrHovered = sortedHits[ i ].collider.GetComponent< T >();
			if ( newCurrHovered != null )
			{
				currHovered = newCurrHovered;
				break;
			}
		}

		// Enter and exit fire only when the target changes, while hover-stay fires every frame,
		// even with null.
		if ( prevHovered != currHovered )
		{
			if ( prevHovered != null )
			{
				OnHoverExit( prevHovered );
			}

			if ( currHovered != null )
			{
				OnHoverEnter( currHovered );
			}
			prevHovered = currHovered;
		}
		OnHoverStay( currHovered );

		// A left click reports the current target, which may be null when nothing is hovered.
		if ( GamepadCursor.IsPressedNothing && UniversalInput.GetKeyDown( "Mouse_Left_Button" ) )
		{
			if ( onClick != null )
			{
				onClick( currHovered );
			}
		}

		// A right click always reports null.
		if ( UniversalInput.GetKeyDown("Mouse_Right_Button") )
		{
			if ( onClick != null )
			{
				onClick( null );
			}
		}
	}

	private T prevHovered = null;

	#region INPUT
	public Action< T > onHoverEnter = null;
	public Action< T > onHoverStay = null;
	public Action< T > onHoverExit = null;
	public Action< T > onClick = null;

	/// <summary>
	/// Overrides that skip the base call stop the matching public action from firing.
	/// </summary>
	protected virtual void OnHoverEnter( T t )
	{
		if ( onHoverEnter != null )
		{
			onHoverEnter( t );
		}
	}

	protected virtual void OnHoverStay( T t )
	{
		if ( onHoverStay != null )
		{
			onHoverStay( t );
		}
	}

	protected virtual void OnHoverExit( T t )
	{
		if ( onHoverExit != null )
		{
			onHoverExit( t );
		}
	}
	#endregion
}
