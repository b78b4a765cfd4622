/*
 * Colors the required CommonButton from the global palette entry selected by colorType, once on
 * Awake and again whenever Apply is called.
 */
using UnityEngine;

[RequireComponent(typeof(CommonButton))]
public class GlobalColorButton: AbstractColorObject
{
    [SerializeField]
    private EGlobalButtonColorType colorType;

    private void Awake()
    {
        Apply();
    }

    public override void Apply()
    {
        var button = GetComponent<CommonButton>();
        if (button != null)
        {
            var colorInfo = GlobalColorsController.GetColors(colorType);
            button.SetColors(colorInfo);
        }
    }
}
