/*
 * Colors the required TextButtonWithGlow from the global palette entry selected by colorType, on
 * Awake and whenever Apply is called again; the component is looked up on each call.
 */
using UnityEngine;

[RequireComponent(typeof(TextButtonWithGlow))]
public class GlobalColorTextButtonWithGlow: AbstractColorObject
{
    [SerializeField]
    private EGlobalTextButtonWithGlowColorType colorType;

    private void Awake()
    {
        Apply();
    }

    public override void Apply()
    {
        var button = GetComponent<TextButtonWithGlow>();
        if (button != null)
        {
            var colorInfo = GlobalColorsController.GetColors(colorType);
            button.SetColors(colorInfo);
        }
    }
}
