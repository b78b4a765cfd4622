/*
 * Draws an IMGUI layout button that can be greyed out, then restores the previous GUI.enabled so
 * controls drawn afterwards are unaffected.
 */
using UnityEngine;

public class GUILayoutUtils
{
    public static bool Button(string label, bool enabled = true)
    {
        var wasEnabled = GUI.enabled;
        GUI.enabled = wasEnabled && enabled;
        var result = false;
        if (GUILayout.Button(label, new GUILayoutOption[0])) {
            result = true;
        }
        GUI.enabled = wasEnabled;
        return result;
    }
}
