/*
 * Keeps an on-screen marker over a target tile. Each LateUpdate projects the tile's world position
 * to the screen and clamps it inside the screen, shrunk by half the marker size plus a pixel
 * offset. It then converts that point to canvas coordinates and sets the alpha from where the real
 * point lies against the inset edges. Visited tiles, or a missing target or canvas, make the
 * marker fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeMapHUDWindowMarkerItem : AbstractUIItem
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Vector2 pixelScreenOffset;

    public RogueLikeTile target
    {
        get;
        private set;
    }
    public Canvas canvas
    {
        get;
        private set;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        target = null;
    }
    public void SetupMarker(RogueLikeTile target, Canvas canvas, RogueLikeTileMarkerAssets assets)
    {
        this.target = target;
        this.canvas = canvas;

        if (icon != null)
        {
            icon.sprite = assets.sprite;
        }

        // Positions the marker immediately rather than waiting for the first LateUpdate.
        Reposition();
    }
    /// <summary>
    /// Unity runs LateUpdate after the frame's Update calls, so camera and tile movement from this
    /// frame is already applied.
    /// </summary>
    private void LateUpdate()
    {
        Reposition();
    }
    private void Reposition()
    {
        if (target == null || canvas == null)
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0f;
            }
        }
        else
        {
            if (target.status == ERogueLikeTileStatus.VISITED)
            {
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 0f;
                }

                return;
            }

			var rect = ScreenHelper.GetScreenRect(this.rectTransform, canvas);
            
            var viewportPoint = (Vector2)Camera.main.WorldToScreenPoint(target.transform.position);

            // Example: on a 1920x1080 screen with a 100x100 marker and offset (10,10),
            // uiOffsetPoint is (60,60). The inset rectangle then spans x 60..1860 and y 60..1020,
            // and a target projected at (-200, 500) is drawn at (60, 500).
            var uiOffsetPoint = new Vector2((rect.width * 0.5f) + pixelScreenOffset.x, (rect.height * 0.5f) + pixelScreenOffset.y);
            var screenRect = new Rect(0, 0, Screen.width, Screen.height);
            var screenRectWithUIOffset = new Rect(screenRect.x + uiOffsetPoint.x, screenRect.y + uiOffsetPoint.y, screenRect.width - (uiOffsetPoint.x * 2), screenRect.height - (uiOffsetPoint.y * 2));
            var correctScreenPoint = new Vector2(Mathf.Clamp(viewportPoint.x, screenRectWithUIOffset.xMin, screenRectWithUIOffset.xMax), Mathf.Clamp(viewportPoint.y, screenRectWithUIOffset.yMin, screenRectWithUIOffset.yMax));

            // Each Unlerp call takes the target's coordinate with an inset edge as the start and
            // the matching screen edge as the end; the largest of the four results becomes the
            // canvas group alpha.
            var horizontalAlpha = Mathx.Unlerp(viewportPoint.x, screenRectWithUIOffset.xMin, screenRect.xMin);
            var horizontalAlpha2 = Mathx.Unlerp(viewportPoint.x, screenRectWithUIOffset.xMax, screenRect.xMax);
            var verticalAlpha = Mathx.Unlerp(viewportPoint.y, screenRectWithUIOffset.yMin, screenRect.yMin);
            var verticalAlpha2 = Mathx.Unlerp(viewportPoint.y, screenRectWithUIOffset.yMax, screenRect.yMax);

            var vector = ScreenHelper.GetUIPositionFromScreenPoint(correctScreenPoint, canvas);

            var position = new Vector3(vector.x, vector.y, rectTransform.anchoredPosition3D.z);

            rectTransform.anchoredPosition3D = position;

            if (canvasGroup != null)
            {
                canvasGroup.alpha = Mathf.Max(horizontalAlpha, horizontalAlpha2, verticalAlpha, verticalAlpha2);
            }
        }
    }
}
