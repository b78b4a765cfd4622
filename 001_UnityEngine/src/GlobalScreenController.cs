/*
 * Load first snaps the saved screen size to SettingsHelper.GetBestScreenSize and applies
 * resolution and frame rate. On its first call only, it subscribes Apply to changes of screen
 * size, fullscreen and fps, so later calls re-apply without adding handlers.
 */
using UnityEngine;

/// <summary> Applies the screen settings (size, fullscreen, fps) now and whenever they change. </summary>
public static class GlobalScreenController
{
	private static bool loaded;

	public static void Load()
	{
		GlobalSettingsController settings = GlobalSettingsController.current;
		settings.ScreenSize.value = SettingsHelper.GetBestScreenSize(settings.ScreenSize.value);
		Apply();
		if (!loaded)
		{
			loaded = true;
			settings.ScreenSize.onValueChanged += delegate { Apply(); };
			settings.ScreenFullscreen.onValueChanged += delegate { Apply(); };
			settings.Fps.onValueChanged += delegate { Apply(); };
		}
	}

	private static void Apply()
	{
		GlobalSettingsController settings = GlobalSettingsController.current;
		ScreenSize size = settings.ScreenSize.value;
		// An invalid size leaves the resolution alone, but the frame rate below is still applied.
		if (!size.isInvalid)
		{
			Screen.SetResolution(size.width, size.height, settings.ScreenFullscreen.value);
		}
		// FPS_30 gives 30, FPS_60 gives 60, and any other value gives -1, Unity's platform default
		// rate.
		Application.targetFrameRate = settings.Fps.value == EFpsType.FPS_30 ? 30 : settings.Fps.value == EFpsType.FPS_60 ? 60 : -1;
	}
}
