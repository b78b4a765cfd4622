/*
 * Holds each user setting as a SettingsValue with a default and maps it to PlayerPrefs keys under
 * the "Settings." prefix. Load reads every key, passing the current value as fallback, so a
 * missing key keeps the default. Save writes them all and flushes. Enums and bools are stored as
 * ints (bool as 1 or 0), and screen size as separate width and height keys, so Load and Save must
 * list the same keys.
 */
using UnityEngine;

/// <summary> The user's settings, kept in PlayerPrefs. `current` exists from the start (listeners subscribe before Load);
/// Load sets its values in place, Save writes them. </summary>
public class GlobalSettingsController
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalSettingsController>();
	private const string PREFIX = "Settings.";

	/// <summary>
	/// Created at type load; its fields are readonly and Load only sets their values, so handlers
	/// attached before Load stay attached.
	/// </summary>
	public static readonly GlobalSettingsController current = new GlobalSettingsController();

	public readonly SettingsValue<ELanguage> Language = new SettingsValue<ELanguage>(ELanguage.ru_RU);
	public readonly SettingsValue<int> Quality = new SettingsValue<int>(0);
	/// <summary>
	/// Starts invalid; GlobalScreenController.Load replaces it with the best size, and Apply there
	/// skips the resolution while it stays invalid.
	/// </summary>
	public readonly SettingsValue<ScreenSize> ScreenSize = new SettingsValue<ScreenSize>(global::ScreenSize.invalid);
	public readonly SettingsValue<bool> ScreenFullscreen = new SettingsValue<bool>(true);
	public readonly SettingsValue<EFpsType> Fps = new SettingsValue<EFpsType>(EFpsType.FPS_60);
	public readonly SettingsValue<float> MusicVolume = new SettingsValue<float>(1f);
	public readonly SettingsValue<float> SoundVolume = new SettingsValue<float>(1f);
	public readonly SettingsValue<bool> TutorialEnabled = new SettingsValue<bool>(true);

	public static void Load()
	{
		GlobalSettingsController s = current;
		s.Language.value = (ELanguage)PlayerPrefs.GetInt(PREFIX + "Language", (int)s.Language.value);
		s.Quality.value = PlayerPrefs.GetInt(PREFIX + "Quality", s.Quality.value);
		// Missing keys fall back to the current width and height, so with nothing saved the
		// invalid default is kept.
		s.ScreenSize.value = new ScreenSize(PlayerPrefs.GetInt(PREFIX + "ScreenWidth", s.ScreenSize.value.width), PlayerPrefs.GetInt(PREFIX + "ScreenHeight", s.ScreenSize.value.height));
		// Read back as an int: any nonzero value means true.
		s.ScreenFullscreen.value = PlayerPrefs.GetInt(PREFIX + "ScreenFullscreen", s.ScreenFullscreen.value ? 1 : 0) != 0;
		s.Fps.value = (EFpsType)PlayerPrefs.GetInt(PREFIX + "Fps", (int)s.Fps.value);
		s.MusicVolume.value = PlayerPrefs.GetFloat(PREFIX + "MusicVolume", s.MusicVolume.value);
		s.SoundVolume.value = PlayerPrefs.GetFloat(PREFIX + "SoundVolume", s.SoundVolume.value);
		s.TutorialEnabled.value = PlayerPrefs.GetInt(PREFIX + "TutorialEnabled", s.TutorialEnabled.value ? 1 : 0) != 0;
		logger.Info("Load: language=" + s.Language.value + ", music=" + s.MusicVolume.value + ", sound=" + s.SoundVolume.value + ", fps=" + s.Fps.value);
	}

	public static void Save()
	{
		GlobalSettingsController s = current;
		PlayerPrefs.SetInt(PREFIX + "Language", (int)s.Language.value);
		PlayerPrefs.SetInt(PREFIX + "Quality", s.Quality.value);
		PlayerPrefs.SetInt(PREFIX + "ScreenWidth", s.ScreenSize.value.width);
		PlayerPrefs.SetInt(PREFIX + "ScreenHeight", s.ScreenSize.value.height);
		PlayerPrefs.SetInt(PREFIX + "ScreenFullscreen", s.ScreenFullscreen.value ? 1 : 0);
		PlayerPrefs.SetInt(PREFIX + "Fps", (int)s.Fps.value);
		PlayerPrefs.SetFloat(PREFIX + "MusicVolume", s.MusicVolume.value);
		PlayerPrefs.SetFloat(PREFIX + "SoundVolume", s.SoundVolume.value);
		PlayerPrefs.SetInt(PREFIX + "TutorialEnabled", s.TutorialEnabled.value ? 1 : 0);
		// Writes the set keys to storage now rather than on application quit.
		PlayerPrefs.Save();
	}
}
