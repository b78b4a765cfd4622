/*
 * Toggles mouse camera control and draws two sliders for the minimum and maximum scrolling speed
 * above the toggle button. Every OnDraw first keeps the minimum within the maximum, then, while
 * mouse control is on, finds the RogueLikeCamera in the scene and pushes both speeds to it, so
 * slider changes reach the camera on the following draw. The button makes OnDraw return true, and
 * Run flips the flag.
 */
using UnityEngine;

public class RogueLikeEnableCameraControlByMouseCheat: ICheat
{
    public RogueLikeEnableCameraControlByMouseCheat()
    {
    }

    public string name
    {
        get
        {
            return RogueLikeController.CheatEnableCameraControlByMouse ? "Disable Camera control by Mouse" : "Enable Camera control by Mouse";
        }
    }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }

    public bool isCustomDraw
    {
        get
        {
            return true;
        }
    }

    private float minScrollingSpeed = 1f;
    private float maxScrollingSpeed = 10f;

    public bool OnDraw(Rect rect, out float height)
    {
        // Keeps the minimum no greater than the maximum; for example min 8 and max 5 become 5 and
        // 5 before the speeds are sent.
        if (minScrollingSpeed > maxScrollingSpeed)
        {
            minScrollingSpeed = maxScrollingSpeed;
        }
        if (RogueLikeController.CheatEnableCameraControlByMouse)
        {
            var camera = GameObject.FindObjectOfType<RogueLikeCamera>();
            if (camera != null)
            {
                camera.SetScrollingSpeed(
                    minScrollingSpeed,
                    maxScrollingSpeed
                );
            }
        }

        bool needRun = false;
        height = 0f;

        Rect rectMin = new Rect(rect);
        // Each row is a 65-wide label followed by a slider that fills the rest of the width, both
        // using the row height of rect.
        rectMin.width = 65;
        GUI.Label(rectMin, $"Min: {minScrollingSpeed:n2}");
        rectMin.x += rectMin.width;
        rectMin.width = rect.width - rectMin.width;
        minScrollingSpeed = GUI.HorizontalSlider(rectMin, minScrollingSpeed, 0.1f, 10f);
        height += rectMin.height;
        rect.y += rectMin.height;

        Rect rectMax = new Rect(rect);
        rectMax.width = 65;
        GUI.Label(rectMax, $"Max: {maxScrollingSpeed:n2}");
        rectMax.x += rectMax.width;
        rectMax.width = rect.width - rectMax.width;
        maxScrollingSpeed = GUI.HorizontalSlider(rectMax, maxScrollingSpeed, 0.1f, 10f);
        height += rectMax.height;
        rect.y += rectMax.height;

        if (GUI.Button(rect, name))
        {
            needRun = true;
        }
        height += rect.height;
        rect.y += rect.height;

        return needRun;
    }

    public void Run(Character character)
    {
        RogueLikeController.CheatEnableCameraControlByMouse = !RogueLikeController.CheatEnableCameraControlByMouse;
    }
}
