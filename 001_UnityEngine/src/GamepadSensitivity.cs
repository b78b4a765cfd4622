/*
 * Scales a base cursor speed to the current screen by blending the width and height ratios to a
 * reference resolution, weighted by refValue.
 */
using UnityEngine;

public struct GamepadSensitivity
{
    public int refWidth;
    public int refHeight;
    public float refValue;
    public float speed;

    public GamepadSensitivity(int refWidth,int refHeight,float refValue,float speed)
    {
        this.refWidth = refWidth;
        this.refHeight = refHeight;
        this.refValue = Mathf.Clamp01(refValue);
        this.speed = speed;
    }

    public float GetSpeed(int width,int height)
    {
        float tempWidth = (float) width/ (float) refWidth;
        float tempHeight = (float)height / (float)refHeight;
        // For example, a reference of 1920x1080, a screen of 960x1080 and refValue 0.5 give
        // lerp(0.5, 1) = 0.75 times speed.
        float temp = Mathf.Lerp(tempWidth, tempHeight, refValue);

        return temp * speed;
    }
}
