/*
 * Pushes the global gradient selected by colorType into the required TextGradient on Awake, and
 * again whenever ColorType is assigned or Apply is called.
 */
using UnityEngine;

[RequireComponent(typeof(TextGradient))]
public class GlobalColorGradientText: AbstractColorObject
{
    [SerializeField]
    private EGlobalGradientTextColorType colorType;

    private TextGradient textGradient;

    private void Awake()
    {
        textGradient = GetComponent<TextGradient>();
        Apply();
    }

    public override void Apply()
    {
        // Fetches the component here when Apply runs before Awake has cached it, for example when
        // ColorType is assigned first.
        if (textGradient == null)
        {
            textGradient = GetComponent<TextGradient>();
        }
        if (textGradient != null)
        {
            var colorInfo = GlobalColorsController.GetColors(colorType);
            textGradient.SetColors(
                colorInfo.gradientType,
                colorInfo.offset,
                colorInfo.backwards,
                colorInfo.top,
                colorInfo.bottom
            );
        }
    }

    public EGlobalGradientTextColorType ColorType
    {
        get
        {
            return colorType;
        }
        set
        {
            // Assigning a type reapplies the colors at once, so no separate Apply call is needed.
            colorType = value;
            Apply();
        }
    }
}
