/*
 * On enable, sets scene ambient lighting to flat mode with the serialized color, and sets
 * BattleCamera.ShiftPosition to cameraShift.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BattleSettings : MonoBehaviour
{
    [SerializeField]
    private Color ambientLight;

    [SerializeField]
    private Vector3 cameraShift = Vector3.zero;

    private void OnEnable()
    {
        RenderSettings.ambientMode = AmbientMode.Flat;
        RenderSettings.ambientLight = ambientLight;

        BattleCamera.ShiftPosition = cameraShift;
    }
}
