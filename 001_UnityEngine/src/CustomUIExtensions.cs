/*
 * Extension helpers for Unity UI layout that turn a nine-way anchor into a normalized pivot, place
 * points in a Rect with that pivot, sort a point into one of nine regions around a Rect, and apply
 * sprite sets to buttons. GetPoint and SetPivot both read GetPivot's table, where top is y 0 and
 * bottom is y 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class CustomUIExtensions
{
  /// <summary>
  /// True only when both position and size are zero; a zero-size rect away from the origin gives
  /// false.
  /// </summary>
  public static bool Zero( this Rect rect )
  {
    return
      ( rect.position == Vector2.zero ) &&
      ( rect.size == Vector2.zero );
  }

  public static Vector2 GetPoint( this Rect rect, EAnchor anchor )
  {
    return GetPoint( rect, anchor, Vector2.zero );
  }

  /// <summary>
  /// Top maps to yMin; for rect (10,20,100,50) with MIDDLE_BOTTOM, pivot (0.5,1) gives (10+50,
  /// 20+50) = (60,70).
  /// </summary>
  public static Vector2 GetPoint( this Rect rect, EAnchor anchor, Vector2 offset )
  {
    var pivot = anchor.GetPivot();
    return new Vector2(
      rect.xMin + ( rect.width * pivot.x ) + offset.x,
      rect.yMin + ( rect.height * pivot.y ) + offset.y
    );
  }

  public static Vector2 GetPivot( this EAnchor anchor )
  {
    switch( anchor )
    {
      case EAnchor.LEFT_TOP:      return new Vector2( 0.00f, 0.00f );
      case EAnchor.MIDDLE_TOP:    return new Vector2( 0.50f, 0.00f );
      case EAnchor.RIGHT_TOP:     return new Vector2( 1.00f, 0.00f );
      case EAnchor.LEFT_MIDDLE:   return new Vector2( 0.00f, 0.50f );
      case EAnchor.MIDDLE:        return new Vector2( 0.50f, 0.50f );
      case EAnchor.RIGHT_MIDDLE:  return new Vector2( 1.00f, 0.50f );
      case EAnchor.LEFT_BOTTOM:   return new Vector2( 0.00f, 1.00f );
      case EAnchor.MIDDLE_BOTTOM: return new Vector2( 0.50f, 1.00f );
      case EAnchor.RIGHT_BOTTOM:  return new Vector2( 1.00f, 1.00f );
    }
    // Reached by any value outside the nine listed anchors, such as an integer cast to EAnchor.
    throw new Exception( "unknown type " + anchor );
  }

  public static void SetPivot( this RectTransform tr, EAnchor anchor )
  {
    var pivot = anchor.GetPivot();
    tr.pivot = pivot;
  }

  public static EAnchor Inside(
    this Rect rect,
    Vector2 point
  )
  {
    // Comparisons are strict, so a point exactly on min lands in the middle band and one exactly
    // on max lands in the right or bottom band.
    if( point.x < rect.min.x ) // on the LEFT side
    {
      if( point.y < rect.min.y ) return EAnchor.LEFT_TOP;
      if( point.y < rect.max.y ) return EAnchor.LEFT_MIDDLE;
      return EAnchor.LEFT_BOTTOM;
    }

    if( point.x < rect.max.x ) // inside the rect
    {
      if( point.y < rect.min.y ) return EAnchor.MIDDLE_TOP;
      if( point.y < rect.max.y ) return EAnchor.MIDDLE;
      return EAnchor.MIDDLE_BOTTOM;
    }

    // on the right side
    if( point.y < rect.min.y ) return EAnchor.RIGHT_TOP;
    if( point.y < rect.max.y ) return EAnchor.RIGHT_MIDDLE;
    return EAnchor.RIGHT_BOTTOM;
  }

  public static void CopySprites( this Button button, ButtonSpritesSet spritesSet )
  {
    if( button == null ) return;
    var img = button.targetGraphic != null ? button.targetGraphic.GetComponent<Image>() : null;
    if( img != null )
    {
      img.sprite = spritesSet.normal;
    }

    // spriteState is a struct, so it is copied, edited and assigned back for the change to take
    // effect.
    var state = button.spriteState;
    state.highlightedSprite = spritesSet.hover;
    state.pressedSprite = spritesSet.pressed;
    state.disabledSprite = spritesSet.disabled;
    button.spriteState = state;
  }

  public static RectTransform GetRectTransform( this UIBehaviour beh )
  {
    return beh == null
      ? null
      : beh.GetComponent<RectTransform>();
  }
}
