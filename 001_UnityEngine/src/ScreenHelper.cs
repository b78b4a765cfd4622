/*
 * Places UI elements over scene objects and converts rectangles between bottom-based screen
 * coordinates and top-based UI coordinates. World positions go through Camera.main into screen
 * space, then into canvas local space via UIUtils. A RectTransform target is followed by
 * reparenting instead. GetScreenRect projects an element's four corners through the canvas camera
 * and takes their bounding box. Inverse flips the y axis, and since flipping twice restores the
 * original, ToUIRect and ToScreenRect share it.
 */
using UnityEngine;

///<summary>Позиционирование юнитов.</summary>
public static class ScreenHelper
{
    /// <summary>
    /// Scratch buffer shared by all calls to GetScreenRect so that no array is allocated per call.
    /// Each call overwrites it.
    /// </summary>
    private static Vector3[] worldCorners = new Vector3[4];

    public static bool SetUIPosition(RectTransform rectTransform, Canvas canvas, Transform targetTransform, Vector2 uiOffset)
    {
        // A false result means nothing was moved.
        if (canvas == null)
        {
            return false;
        }

        // Only an exact RectTransform takes this path. The element is moved onto the target, made
        // its child and placed last among the siblings so it draws above them. uiOffset is ignored
        // here.
        if (targetTransform.GetType().Equals(typeof(RectTransform)))
        {
            rectTransform.position = targetTransform.position;

            rectTransform.SetParent(targetTransform);
            rectTransform.SetAsLastSibling();
            return true;
        }

        return SetUIPosition(rectTransform, canvas, targetTransform.position, uiOffset);
    }

    public static bool SetUIPosition(RectTransform rectTransform, Canvas canvas, Vector3 worldPos, Vector2 uiOffset)
    {
        if (canvas == null)
        {
            return false;
        }

        var result = ScreenHelper.GetUIPositionFromWorldPoint(worldPos, canvas);

        Vector3 pos = result + uiOffset;

        // The element keeps its own z, so only x and y follow the target.
        pos.z = rectTransform.anchoredPosition3D.z;

        rectTransform.anchoredPosition3D = pos;

        return true;
    }

    public static Vector2 GetUIPositionFromWorldPoint(Vector3 worldPos, Canvas canvas)
    {
        var screenPos = Camera.main.WorldToScreenPoint(worldPos);
        return GetUIPositionFromScreenPoint(screenPos, canvas);
    }

    public static Vector2 GetUIPositionFromScreenPoint(Vector3 screenPos, Canvas canvas)
    {
        var result = UIUtils.GetLocalPositionFromScreenPosition(screenPos, canvas);
        return result;
    }

    public static Rect GetScreenRect(RectTransform rectTransform, Canvas canvas)
    {
        rectTransform.GetWorldCorners(worldCorners);

        float minX = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;

        float minY = float.PositiveInfinity;
        float maxY = float.NegativeInfinity;

        for (int i = 0; i < 4; ++i)
        {
            // With a null worldCamera, as on an overlay canvas, RectTransformUtility uses the
            // point's x and y directly as the screen position.
            var point = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, worldCorners[i]);

            if (point.x < minX)
            {
                minX = point.x;
            }

            if (point.x > maxX)
            {
                maxX = point.x;
            }

            if (point.y < minY)
            {
                minY = point.y;
            }

            if (point.y > maxY)
            {
                maxY = point.y;
            }

            worldCorners[i] = point;
        }

        var result = new Rect(minX, minY, maxX - minX, maxY - minY);
        return result;
    }

    public static Rect GetUIRect(this RectTransform rectTransform, Canvas canvas)
    {
        Rect screenRect = ScreenHelper.GetScreenRect(rectTransform, canvas);
        return ToUIRect(screenRect);
    }

    public static Rect ToUIRect(Rect screenRect)
    {
        return ScreenHelper.Inverse(screenRect);
    }

    public static Rect ToScreenRect(Rect uiRect)
    {
        return ScreenHelper.Inverse(uiRect);
    }

    private static Rect Inverse(Rect rect)
    {
        // Example: on a screen 1080 high, a rect at y 100 with height 50 becomes y 930, the same
        // edge measured from the opposite side.
        rect.y = Screen.height - rect.y - rect.height;
        return rect;
    }
}
