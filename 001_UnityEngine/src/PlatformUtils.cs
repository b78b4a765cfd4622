/*
 * Wraps platform actions: isEditor always reports false, and Quit forwards to Application.Quit.
 * Escape handles a back or escape press by closing the first visible window in a fixed priority
 * order, or by toggling the pause window.
 */
using UnityEngine;

public static class PlatformUtils
{
    public static bool isEditor
    {
        get
        {
            return false;
        }
    }

    public static void Quit()
    {
        Application.Quit();
    }

    public static void Escape()
    {
        if (!PauseWindow.IsVisible) {
            // A visible popup absorbs the press: nothing is closed and pause is not opened.
            if (PopupWindow.IsVisible) {
            } else if (TutorialWindow.IsVisible) {
                TutorialWindow.HideWindow();
            } else if (ManagementWindow.IsVisible) {
                ManagementWindow.HideWindow();
            } else if (SettingsWindow.IsVisible) {
                SettingsWindow.HideWindow();
            } else {
                // Pause opens only in the world map, rogue-like location and battle states. Any
                // other state, or no state, ignores the press.
                var state = GlobalSequenceController.GetCurrentState();
                if (state != null) {
                    switch (state.id) {
                        case EGlobalStateType.WORLD_MAP:
                        case EGlobalStateType.ROGUE_LIKE_LOCATION:
                        case EGlobalStateType.BATTLE:
                            PauseWindow.ShowWindow();
                            break;
                    }
                }
            }
        } else {
            PauseWindow.HideWindow();
        }
    }
}
